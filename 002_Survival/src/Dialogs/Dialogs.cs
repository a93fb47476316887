/*
 * An asset holding the character and dialog lists that the dialog managers look up by uid, event
 * or index.
 */
using System.Collections.Generic;
using System.Linq;
using Dialogs.Models;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dialogs
{
    [CreateAssetMenu(menuName = "Survival/Dialogs", fileName = "Dialogs")]
    public class Dialogs : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_characters")]
        [SerializeField]
        private List<Character> _characters;

        [FormerlySerializedAs("_dialogs")]
        [SerializeField]
        private List<Dialog> _dialogs;
        
        /// <summary>
        /// Returns null when no character has this uid.
        /// </summary>
        public Character GetCharacter(string uid)
        {
            return _characters.FirstOrDefault(x => x.Uid == uid);
        }

        /// <summary>
        /// Indexes the list directly, so an index outside 0..Count-1 throws.
        /// </summary>
        public Dialog GetDialog(int index)
        {
            return _dialogs[index];
        }
        
        /// <summary>
        /// The first match wins, so only the first dialog bound to an event is ever returned; null
        /// when none matches.
        /// </summary>
        public Dialog GetDialog(string @event)
        {
            return _dialogs.FirstOrDefault(x => x.Event == @event);
        }

        public override void Clear()
        {
           _characters.Clear(); 
           _dialogs.Clear();
        }
    }
}
