/*
 * Asset holding the status scale settings and respawn presets. Each preset gives the health,
 * hunger and thirst applied on respawn and a dublon cost for its respawn type.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace Survival.Models {
	[CreateAssetMenu(menuName = "Survival/StatusesSettings", fileName = "StatusesSettings")]
	public class StatusesSettings : ScriptableObject
	{
		[System.Serializable]
		public class Respawn
		{
			public Save.RespawnType Type;
			public float Health;
			public int Hunger;
			public int Thirst;
			public int DublonCost;
		}

		[SerializeField] Scales.Statuses.Status.Settings[] _settings;
		[SerializeField] Respawn[] _respawns;
		[SerializeField] Respawn[] _paidRespawns;

		public Scales.Statuses.Status.Settings[] Settings{get{return _settings;}}
		public Respawn[] RespawnsSettings{get{return _respawns;}}


		public Respawn GetRespawn(Save.RespawnType type) {
			// Only the free respawn presets are searched, and First throws when none has the type.
			var settings =_respawns.First(x => x.Type == type);

			if (settings == null) {
				Debug.LogErrorFormat("[{0}] can't find RespawnType.{1}", GetType(), type);
			}

			return settings;
		}


	}
}
