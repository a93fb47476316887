/*
 * Uid starts its statistics and text keys, Event triggers it, and Phrases play in list order.
 */
using System;
using System.Collections.Generic;
using Dialogs.Enums;
using UnityEngine;

namespace Dialogs.Models
{
    [Serializable]
    public class Dialog 
    {
        [HideInInspector]
        public string Uid;
        
        public string Event;
        
        public DialogType Type;
        
        public List<Phrase> Phrases;
    }
}
