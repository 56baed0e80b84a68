/*
 * Provides one static string-to-bool map shared process-wide; Dictionary is not synchronized.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.RealisticControls
{
    public static class RealisticControlResourceHelper
    {
        public static Dictionary<string, bool> ResourceDictionaryTracker = new Dictionary<string, bool>();
    }
}
