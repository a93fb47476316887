/*
 * A dialog speaker looked up by Uid; Name forms its localization key.
 */
using System;
using UnityEngine;

namespace Dialogs.Models
{
    [Serializable]
    public class Character 
    {
        public string Uid;
        public string Name;
        public string Portrait;
        public string Icon;
    }
}
