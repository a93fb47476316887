/*
 * ScriptableObject asset listing the configured timers. Get finds one by uid: it returns null when
 * none matches, and SingleOrDefault throws when two share a uid.
 */
using System.Linq;
using UnityEngine;

namespace Acme.Timer
{
    [CreateAssetMenu(fileName = "Timers", menuName = "Acme/Timers")]
    public class Timers: ScriptableObject
    {
        [SerializeField]
        private Timer[] _timers;

        public Timer[] GetAll()
        {
            return _timers;
        }

        public Timer Get(string uid)
        {
            return _timers.SingleOrDefault(f => f.Uid == uid);
        }
    }
}
