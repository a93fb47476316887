/*
 * Serializable pair of an identifier string and a data string.
 */
using System;

namespace Acme.Cloud.Models
{
    [Serializable]
    public class SaveGame
    {
        public string Uid;
        public string Data;
    }
}
