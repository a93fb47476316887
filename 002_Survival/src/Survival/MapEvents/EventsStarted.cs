/*
 * Keeps started map events in a List that Unity does not serialize, and mirrors it into a
 * serialized EventJson list through Unity's serialization callbacks.
 */
using System.Collections.Generic;

namespace Survival.MapEvents
{
	[System.Serializable]
	public class EventsStarted : UnityEngine.ISerializationCallbackReceiver
	{
		 [System.NonSerialized]
		public List<EventData> List = new List<EventData>();
		
	    [UnityEngine.SerializeField]
	    private List<EventJson> _jsons = new List<EventJson>();

	    /// <summary>
	    /// Rebuilds _jsons from scratch before each save; the reward and required arrays are shared
	    /// by reference, not copied.
	    /// </summary>
	    public void OnBeforeSerialize()
	    {
	        _jsons.Clear();
	        foreach (var item in List)
	        {
	             _jsons.Add(new EventJson
	            {
                    U=item.Uid,
                    T = item.EndTime,
                    S = item.IsStart,
                    R = item.Rewards,
                    D = item.DublonPrice,
                    N = item.Required
	            });
	        }
	    }

	    /// <summary>
	    /// Replaces List with new EventData objects, whose preallocated arrays are swapped for the
	    /// loaded ones.
	    /// </summary>
	    public void OnAfterDeserialize()
	    {
	        List.Clear();
	        foreach (var item in _jsons)
	        {
                List.Add(new EventData(item.U)
                {
                    EndTime = item.T,
                    IsStart=item.S,
                    Rewards = item.R,
                    DublonPrice = item.D,
                    Required = item.N
		        });
		    }
	    }
	}
}
