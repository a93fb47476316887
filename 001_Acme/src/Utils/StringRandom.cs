/*
 * Builds random strings and filenames from a fixed character set using UnityEngine.Random. It also
 * rewrites strings character by character with a caller-chosen function. Secure combines each
 * character with a password character and an offset character, then maps the result into the
 * character set through NearestAscii. Q and P are two such combining functions.
 */
using System.Text;
using UnityEngine;
using System;

namespace Acme.Utils
{
    public static class StringRandom
    {
        private const string Alphabet = "ABCDEFGHIJKLMOPQRSTUVWXYZabcdefjiklmnopqrstuvwxyz1234567890";
        private static readonly int Length = Alphabet.Length - 1;

        public static string Get(int length)
        {
            var stringBuilder = new StringBuilder();
            for (var i = 0; i < length; i++)
                stringBuilder.Append(Alphabet[UnityEngine.Random.Range(0, Length)]);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Example: Filename(8, 3) returns eight random characters, a dot and three more.
        /// </summary>
        public static string Filename(int length, int extension)
        {
            var stringBuilder = new StringBuilder();
            for (var i = 0; i < length; i++)
                stringBuilder.Append(Alphabet[UnityEngine.Random.Range(0, Length)]);

            stringBuilder.Append(".");

            for (var i = 0; i < extension; i++)
                stringBuilder.Append(Alphabet[UnityEngine.Random.Range(0, Length)]);

            return stringBuilder.ToString();
        }

        public static string Secure(string value, string password, string offset, Func<char, char, char, char> q)
        {
            var stringBuilder = new StringBuilder();
            // Password and offset repeat cyclically: with a 2-character password, characters 0 to
            // 4 of value use password indices 0, 1, 0, 1, 0. Both must be non-empty, since the
            // modulo divides by their length.
            for (var i = 0; i < value.Length; i++)
                stringBuilder.Append(NearestAscii(q(value[i], password[i % password.Length], offset[i % offset.Length])));
            return stringBuilder.ToString();
        }

        private static char NearestAscii(char value)
        {
            var failSafe = 512;
            // Each miss shifts the code and lowers failSafe. After about 513 tries, the current
            // value is returned even if it is outside Alphabet.
            while (!Alphabet.Contains(value.ToString()))
            {
                value = (char) (((value - 17) + failSafe) % 256);
                if (failSafe-- <= 0)
                    return value;
            }
            return value;
        }

        public static char Q(char a, char b, char c)
        {
            // Example: a = 65, b = 3, c = 10 gives (65 ^ 3) + 10 = 76.
            return (char)(((a ^ b) + c) % 255);
        }

        public static char P(char a, char b, char c)
        {
            // Reverses Q's steps in the other order: P(76, 3, 10) gives (76 - 10) ^ 3 = 65.
            // Secure's NearestAscii mapping can still change a character in between.
            return (char)(((a - c) % 255) ^ b);
        }
    }
}
