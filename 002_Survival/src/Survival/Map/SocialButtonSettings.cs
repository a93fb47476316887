using System.Collections.Generic;
using UnityEngine;

namespace Survival.Map
{
    /// <summary>
    /// The social network buttons the side panel may show.
    /// </summary>
    [CreateAssetMenu(menuName = "Map/SocialButtonSettings", fileName = "SocialButtonSettings")]
    public class SocialButtonSettings : ScriptableObject
    {
        [SerializeField] private List<SocialButton.Settings> _socialButtons = new List<SocialButton.Settings>();

        public IEnumerable<SocialButton.Settings> SocialButtons => _socialButtons;
    }
}
