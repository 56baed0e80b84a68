/*
 * Holds one static map from string key to a flag, shared by every caller in the process.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace Belridor.Gulliver.RealisticControls
{
    public static class RealisticControlResourceManager
    {
        public static Dictionary<string, bool> ResourceDictionaryTracker =
            new Dictionary<string, bool>();
    }
}
