/*
 * Turns pickable objects that touch this collider into collected items. A trigger contact with an
 * object tagged "Item" that carries a PickableComponent goes to OnCollect. OnCollect looks up the
 * pickable's entries, fires one collect signal and one statistics signal per entry, and reports
 * whether the object should be destroyed. Uid names this collector in every collect signal and is
 * assigned from outside.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Components;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class CollectorController : MonoBehaviour
    {
        [Inject] private PickablesManager _pickables;
        [Inject] private Items _db;
        [Inject] private CollectItems _collect;
        [Inject] private Statistics.Signals.StatisticsAdd _statisticsAdd;
        [HideInInspector] public string Uid;

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Item"))
            {
                var component = other.transform.GetComponent<PickableComponent>();
                {
                    // Destroy runs only when OnCollect returns true, so special pickables are left
                    // in the scene.
                    if (component != null && OnCollect(component))
                    {
                        component.Destroy();
                    }
                }
            }
        }

        /// <summary>
        /// Special pickables return false with no side effects. Otherwise, each entry that is
        /// neither special nor "Nothing" fires CollectItems with this collector's Uid, the item
        /// looked up by the entry's Uid, and the entry's count. The same count is also added to
        /// "resource.collected.all". The method returns true even when every entry was skipped.
        /// </summary>
        public bool OnCollect(PickableComponent component)
        {
            if (!component.Special)
            {
                var pick = _pickables.Get(component.Uid).GetEntries();
                // Entries that are already a list are used as is; anything else is materialised
                // once so it is enumerated a single time.
                foreach (var entry in pick as IList<IItemEntry> ?? pick.ToList())
                {
                    if (entry.Special || entry.Uid == "Nothing")
                    {
                        continue;
                    }

                    var item = _db.Get(entry.Uid);
                    var count = entry.Count;
                    _collect.Fire(Uid, item, count);
                    _statisticsAdd.Fire("resource.collected.all", count);
                }

                return true;
            }

            return false;
        }
    }
}
