// Stands in for Unity's Input and Application, which can't run here: the host says which keys are
// held this frame, where the data folder is, and learns when the program quits.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum KeyCode
    {
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        /// <summary>
        /// The keys that the host holds this frame.
        /// </summary>
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }
    }

    public static class Application
    {
        public static string dataPath;

        /// <summary>
        /// Raised by Quit; the host ends its run.
        /// </summary>
        public static event UnityAction quitting;

        public static void Quit()
        {
            if (quitting != null) quitting();
        }
    }
}
