using UnityEngine;

namespace CardGameFramework
{
    /// <summary>
    /// The game's logging, through Unity's console.
    /// </summary>
    public static class Utilities
    {
        public static void DebugLog(object message)
        {
            Debug.Log(message);
        }

        public static void DebugLogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
