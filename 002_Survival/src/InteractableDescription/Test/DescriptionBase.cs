using System;
using System.Collections.Generic;
using UnityEngine;

namespace InteractableDescription.Test
{
    /// <summary>
    /// Localization keys of the title and text shown for each described object.
    /// </summary>
    [CreateAssetMenu(menuName = "Description/DescriptionBase", fileName = "DescriptionBase")]
    public class DescriptionBase : ScriptableObject
    {
        [Serializable]
        public class Description
        {
            public string Uid;
            public string TitleKey;
            public string TextKey;
        }

        [SerializeField] private List<Description> _descriptions = new List<Description>();

        /// <summary>
        /// Null when no entry has this uid.
        /// </summary>
        public Description GetDescription(string uid)
        {
            return _descriptions.Find(x => x.Uid == uid);
        }
    }
}
