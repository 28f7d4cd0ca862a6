// Stand-in for the Unity engine's Animator: parameters, layer weights and speed as plain state, plus the
// clips that the scene gives it. A clip plays while its parameter is on (a bool true, a float not 0, a
// trigger once set, or always when it has none) and sends its event to the scripts of the animated object,
// as a Unity animation event does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        List<Clip> clips = new List<Clip>();

        class Clip
        {
            public string parameter, function;
            public float length, eventTime, time;
            public GameObject target;
            public bool playing, sent;
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        /// <summary>
        /// Gives the animator a clip of the given length that starts on parameter (null: plays all the time)
        /// and at eventTime (default: its end) sends function to target's scripts (default: this object's).
        /// </summary>
        public void AddClip(string parameter, float length, string function, GameObject target = null, float eventTime = -1)
        {
            clips.Add(new Clip { parameter = parameter, length = length, function = function, target = target, eventTime = eventTime < 0 ? length : eventTime });
        }

        bool On(string p) => p == null || bools.GetValueOrDefault(p) || floats.GetValueOrDefault(p) != 0;

        internal void Step()
        {
            foreach (var c in clips)
            {
                if (!c.playing)
                {
                    if (!(On(c.parameter) || triggers.Remove(c.parameter))) continue;
                    c.playing = true;
                    c.sent = false;
                    c.time = 0;
                }
                else if (c.parameter != null && (bools.ContainsKey(c.parameter) || floats.ContainsKey(c.parameter)) && !On(c.parameter))
                {
                    c.playing = false;   // its state was left before the clip ended
                    continue;
                }
                c.time += Time.deltaTime * speed;
                if (!c.sent && c.time >= c.eventTime)
                {
                    c.sent = true;
                    Engine.Send(c.target ?? gameObject, c.function, null);
                }
                if (c.time >= c.length) c.playing = false;
            }
        }

        void OnDisable()
        {
            triggers.Clear();
            foreach (var c in clips) c.playing = false;
        }

        internal override void Cloned(Func<object, object> map)
        {
            floats = new Dictionary<string, float>(floats);
            bools = new Dictionary<string, bool>(bools);
            triggers = new HashSet<string>(triggers);
            layerWeights = new Dictionary<int, float>(layerWeights);
            clips = clips.ConvertAll(c => new Clip { parameter = c.parameter, length = c.length, function = c.function, eventTime = c.eventTime, target = (GameObject)map(c.target) });
        }
    }
}
