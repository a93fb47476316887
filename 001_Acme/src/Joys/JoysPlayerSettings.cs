/*
 * A ScriptableObject asset, created from the editor's asset menu, that holds one serialized
 * JoysPlayer and exposes it read-only.
 */
using Acme.Joys;
using Acme.Joys.Interfaces;
using UnityEngine;

namespace Acme.Joys
{
    [CreateAssetMenu(menuName = "Survival/JoysPlayerSettings", fileName = "JoysPlayerSettings")]
    public class JoysPlayerSettings : ScriptableObject
    {
        [SerializeField] private JoysPlayer _joys;

        public JoysPlayer Joys => _joys;
    }
}
