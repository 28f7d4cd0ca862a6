// Stand-in for Unity Standard Assets' CrossPlatformInputManager: with no on-screen stick it reads the
// engine's Input axes.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
    }
}
