/*
 * Counts and prints calls per object and label when Binding.Settings.DebugMode is on; otherwise
 * CountCall does nothing. The key combines the object's hash code, its ToString text and the
 * label, so two objects that match in both share one counter. ShowCollectedInfo prints every
 * counter, or prints a notice when debug mode is off, even if counts were gathered earlier.
 */
using System;
using System.Collections.Generic;

namespace tinydatabinding.Helpers
{
    internal static class DebugHelper
    {
        private static readonly Dictionary<string, int> CallCounterDictionary = new Dictionary<string, int>();

        public static void CountCall(object obj, string key)
        {
            if (Binding.Settings.DebugMode)
            {
                // Example: a node whose hash code is 42 and whose ToString is "Node", counted with
                // "FieldBindingNode.SetValue", gets the key "42 Node FieldBindingNode.SetValue".
                key = $"{obj.GetHashCode()} {obj} {key}";
                if (!CallCounterDictionary.ContainsKey(key))
                {
                    CallCounterDictionary.Add(key, 0);
                }
                // Each call first creates the counter at 0 if it is missing and then adds 1, so
                // the first call prints 1.
                CallCounterDictionary[key]++;

                var message = $"[DebugHelper] [{key}] - called {CallCounterDictionary[key]} times.";

                Console.WriteLine(message);
            }
        }

        public static void ShowCollectedInfo()
        {
            if (Binding.Settings.DebugMode)
            {
                foreach (var keyValuePair in CallCounterDictionary)
                {
                    // Prints the running totals, using the same message shape as the live
                    // messages.
                    var message = $"[DebugHelper] [{keyValuePair.Key}] - called {CallCounterDictionary[keyValuePair.Key]} times.";

                    Console.WriteLine(message);
                }
            }
            else
            {
                var message = "Debug info is only available in debug mode.";

                Console.WriteLine(message);
            }
        }
    }
}
