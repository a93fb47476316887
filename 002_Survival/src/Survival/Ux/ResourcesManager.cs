/*
 * Tracks harvestable resource nodes and their regrowth. Take lazily creates one ResourceInstance
 * per uid, and each Take with the resource's matching use while the instance is not refreshing
 * removes one health; at zero it empties the node, schedules a refresh Refresh seconds ahead and
 * puts a random drop into the container. Step, on every tenth call, restores instances whose
 * refresh time has passed by marking the registered ResourcesId full and resetting health, so each
 * uid that is taken must also be registered.
 */
using System.Collections.Generic;
using System.Linq;
using Containers.Controllers;
using Spreadsheets.Stepables;
using Things.Enums;
using Things.Models;
using Time = UnityEngine.Time;

namespace Survival.Ux
{
    public class ResourcesManager : IStepable
    {
        private readonly ResourcesDataBase _db;
        private readonly StackContainer _container;
        private readonly List<ResourcesId> _resourcesIds = new List<ResourcesId>();
        private readonly List<ResourceInstance> _instances = new List<ResourceInstance>();
        private int _step;

        public ResourcesManager(ResourcesDataBase db, StackContainer container)
        {
            _db = db;
            _container = container;
        }

        public void Register(ResourcesId uid)
        {
            if (!_resourcesIds.Contains(uid))
            {
                _resourcesIds.Add(uid);
            }
        }

        public void Take(ResourcesId uid, ThingUse use)
        {
            ResourceInstance instance = _instances.SingleOrDefault(x => x.Instance == uid.Uid);
            Resource res = _db.Find(uid.Resource);
            
            if (instance == null)
            {
                instance = new ResourceInstance
                {
                    Instance = uid.Uid, 
                    Resource = uid.Resource,
                    Health = UnityEngine.Mathf.Max(res.Health, 1)
                };
                
                _instances.Add(instance);
            }
            
            // Takes count only while Time is negative, and Step sets it to -1 when a refresh
            // finishes; example: Health 3 needs three matching takes.
            if (instance.Time < 0 && res.Types == use)
            {
                instance.Health--;
                if (instance.Health == 0)
                {
                    uid.Empty();
                    // Example: emptied at Time.time 100 with Refresh 30 gives 130; the first
                    // tenth-call Step after 130 restores it.
                    instance.Time = Time.time + res.Refresh;
                    // Random.Range with ints excludes the upper bound, so Max + 1 makes Max a
                    // possible drop; Min 1, Max 3 yields 1 to 3.
                    // Only what fits is put, as Put takes all or nothing.
                    var thing = new ThingType(res.Item);
                    _container.Put(thing, _container.GetFitAmount(thing, UnityEngine.Random.Range(res.Min, res.Max + 1)));
                }
            }
        }

        public bool IsPaused => false;

        public void Step()
        {
            if (++_step % 10 == 0)
            {
                float timeNow = Time.time;
                int i = 0, cnt = _instances.Count;
                while (i < cnt)
                {
                    if (_instances[i].Time > -1 && _instances[i].Time < timeNow)
                    {
                        _instances[i].Time = -1;
                        Resource res = _db.Find(_instances[i].Resource);
                        // Single throws unless exactly one registered id has this uid.
                        _resourcesIds.Single(x => x.Uid == _instances[i].Instance).Full();
                        _instances[i].Health = res.Health;
                    }

                    i++;
                }
            }
        }
    }
}
