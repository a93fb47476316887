/*
 * One line of a dialog; its Uid and the dialog's Uid form the localization key for its text.
 */
using System;
using UnityEngine;

namespace Dialogs.Models
{
    [Serializable]
    public class Phrase 
    {
        [HideInInspector]
        public string Uid;
        
        public string CharacterUid;
        
        public string Text;
    }
}
