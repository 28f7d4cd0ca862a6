// The start: does the host's part of the Unity engine. Registers the scenes, loads "MainMenu", then reads
// one command a line from standard input and runs frames on it, printing what the game logs.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed once at startup and again whenever a command is unknown or its arguments fail to
    /// parse.
    /// </summary>
    const string Help = "commands: wait S | key K | hold K | release K | click NAME METHOD [ARG] | slide NAME VALUE | show [NAME] | quit";

    public static int Main()
    {
        // Every later Console write, including what the game logs, passes through this writer, so
        // identical lines that arrive one after another collapse into a single line followed by a
        // count.
        var output = new Collapsing(Console.Out);
        Console.SetOut(output);
        bool quit = false;
        // A quit raised by the game only sets this flag. The loop tests it before reading the next
        // line, so the command that caused the quit finishes and flushes its output first.
        Application.quitting += () => quit = true;
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        // One frame runs before the help text, so anything the menu logs on its first frame is
        // printed above it.
        Engine.Step();
        Console.WriteLine(Help);

        string line;
        // The loop ends in three ways: the game quits, input ends (ReadLine returns null), or the
        // user types quit.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank or whitespace-only lines are skipped without being echoed.
            if (words.Length == 0) continue;
            // With piped input the command itself does not appear in the output, so it is echoed
            // with "> " to keep each command next to its results.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit") break;
            // Only parse failures are caught: a missing argument (IndexOutOfRangeException on
            // w[1]), a bad number (FormatException) or an unknown key name (ArgumentException from
            // Enum.Parse). Each of these prints Help. Any other exception leaves Main.
            try { Run(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) { Console.WriteLine(Help); }
            // After each command, any pending repeat count is printed. Forget then clears the
            // remembered line, so identical output from the next command prints again instead of
            // being counted.
            output.Flush();
            output.Forget();
        }
        // Tells a quit started by the game apart from end of input or the quit command.
        if (quit) Console.WriteLine("(the game quits)");
        output.Flush();
        return 0;
    }

    /// <summary>Runs one command line (not quit).</summary>
    public static void Run(string line)
    {
        // Splits the raw line again because Run is public and takes the whole line.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            // Invariant culture makes "wait 0.5" mean half a second on any locale.
            case "wait": Engine.Run(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            // key presses and then advances exactly one frame. hold and release only change input
            // state without running frames, so a later wait runs with the key held down.
            case "key": Input.Press(Enum.Parse<KeyCode>(w[1], true)); Engine.Step(); break;
            case "hold": Input.Hold(Enum.Parse<KeyCode>(w[1], true)); break;
            case "release": Input.Release(Enum.Parse<KeyCode>(w[1], true)); break;
            // The object is looked up by name. A Button that is not interactable is reported and
            // skipped. The message runs inside a frame with the optional fourth word as its
            // argument, or null when it is absent.
            case "click":
                var target = Active(w[1]);
                if (target == null) break;
                if (target.GetComponent<Button>() is Button b && !b.interactable) { Console.WriteLine($"({w[1]} is not interactable)"); break; }
                Engine.Step(() => target.SendMessage(w[2], w.Length > 3 ? w[3] : null));
                break;
            case "slide":
                // The null-conditional makes a missing object and a missing Slider both end the
                // command, but only a missing object prints a note.
                var slider = Active(w[1])?.GetComponent<Slider>();
                if (slider == null) break;
                Engine.Step(() => slider.value = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "show":
                // With a name, only that object's subtree is shown, and nothing is shown if it is
                // not found. Without one, every root object active in the hierarchy is shown.
                var roots = w.Length > 1 ? new[] { Active(w[1]) }.Where(o => o != null) : Engine.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy);
                foreach (var root in roots) Show(root.transform, 0);
                break;
            default: Console.WriteLine(Help); break;
        }
    }

    /// <summary>
    /// Prints a note when the lookup finds nothing and returns null; every caller stops the command
    /// on null.
    /// </summary>
    static GameObject Active(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) Console.WriteLine($"(no active object {name})");
        return go;
    }

    /// <summary>An active object and its active children, each with what the player sees or hears of it.</summary>
    static void Show(Transform t, int depth)
    {
        var go = t.gameObject;
        // Indents two spaces per level of depth.
        var line = new StringBuilder(new string(' ', 2 * depth) + go.name);
        // Newlines in the text become " / " so each object stays on one output line.
        if (go.GetComponent<Text>() is Text text) line.Append($" \"{text.text.Replace("\n", " / ")}\"");
        // The 0.## format drops trailing zeros: 1 prints "1", 0.5 prints "0.5", 0.333 prints
        // "0.33".
        if (go.GetComponent<Graphic>() is Graphic g) line.Append($" alpha {g.color.a:0.##}");
        var image = go.GetComponent<Image>();
        if (image != null) line.Append($" fill {image.fillAmount:0.##}");
        // Scenes names each blank sprite after its object, so the sprite name appears only once
        // something has swapped the sprite.
        if (image != null && image.sprite != null && image.sprite.name != go.name) line.Append($" sprite {image.sprite.name}");
        // Only the x scale is compared and printed.
        if (t.localScale.x != 1f) line.Append($" scale {t.localScale.x:0.##}");
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null && !renderer.enabled) line.Append(" hidden");
        // Only the first material's texture offset is shown, and only when it is nonzero.
        if (renderer != null && renderer.materials.Length > 0 && !renderer.materials[0].textureOffset.Equals(Vector2.zero))
            line.Append($" texture offset {renderer.materials[0].textureOffset}");
        if (go.GetComponent<Selectable>() is Selectable s) line.Append(s.interactable ? " interactable" : " not interactable");
        if (go.GetComponent<Slider>() is Slider slider) line.Append($" value {slider.value:0.##}");
        if (go.GetComponent<AudioSource>() is AudioSource a) line.Append($" sound {(a.isPlaying ? "playing" : "stopped")} volume {a.volume:0.##}");
        // UI objects report their anchored position; other objects report their world position.
        line.Append(t is RectTransform r ? $" at {r.anchoredPosition}" : $" at {t.position}");
        Console.WriteLine(line);
        // Children are visited only when activeSelf is set. Because the walk starts at an active
        // object, this prints exactly the active subtree.
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), depth + 1);
    }

    /// <summary>Prints a line that the game logs many times in a row once, with the count.</summary>
    sealed class Collapsing : TextWriter
    {
        /// <summary>
        /// The writer that actually receives the output.
        /// </summary>
        readonly TextWriter inner;
        /// <summary>
        /// The last full line written; null means the next line can never count as a repeat.
        /// </summary>
        string last;
        /// <summary>
        /// How many copies of last were swallowed since it was printed.
        /// </summary>
        int repeats;

        public Collapsing(TextWriter inner) { this.inner = inner; }
        public override Encoding Encoding => inner.Encoding;
        /// <summary>
        /// Single-character writes flush any pending count and clear last, so partial writes are
        /// never folded into a repeated line. The base TextWriter sends string writes through here
        /// as well.
        /// </summary>
        public override void Write(char value) { Flush(); inner.Write(value); last = null; }

        public override void WriteLine(string value)
        {
            // Example: the lines A, A, A, B print "A", then "  (and 2 more times)", then "B".
            if (value == last) { repeats++; return; }
            Flush();
            inner.WriteLine(value);
            last = value;
        }

        public override void Flush()
        {
            // Prints the pending count once and resets it, so calling Flush again adds nothing.
            if (repeats > 0) inner.WriteLine($"  (and {repeats} more times)");
            repeats = 0;
            inner.Flush();
        }

        /// <summary>
        /// Clears the remembered line without printing anything.
        /// </summary>
        public void Forget() => last = null;
    }
}
