// Stands in for the native share plugin (Plugins.NativeShare): no device share sheet here; each share is kept for a test to read.
using System.Collections.Generic;

namespace Plugins.NativeShare
{
    public static class Share
    {
        /// <summary>Every share asked for, in order: header, text and file path.</summary>
        public static readonly List<string[]> Shared = new List<string[]>();

        public static void Sharing(string header, string text, string file)
        {
            Shared.Add(new[] {header, text, file});
            UnityEngine.Debug.Log("Share: " + header + " | " + text + " | " + file);
        }
    }
}
