/*
 * Produces random strings of the requested length from a fixed character set, using
 * UnityEngine.Random in the same way as StringRandom.Get.
 */
using System.Text;
using UnityEngine;

namespace Acme.Utils
{
    public static class StringUtils
    {
        private const string Alphabet = "ABCDEFGHIJKLMOPQRSTUVWXYZabcdefjiklmnopqrstuvwxyz1234567890";

        public static string Random(int length)
        {
            var stringBuilder = new StringBuilder();
            for (var i = 0; i < length; i++)
                stringBuilder.Append(Alphabet[UnityEngine.Random.Range(0, Alphabet.Length - 1)]);
            return stringBuilder.ToString();
        }
    }
}
