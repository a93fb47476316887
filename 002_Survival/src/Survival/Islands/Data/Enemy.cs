/*
 * Serializable enemy entry; UniqueUid is skipped by serialization, so it is unset after loading.
 */
using Survival.Ai.Enemy.Models;
using System;
using UnityEngine;

namespace Survival.Islands.Data
{
	[Serializable]
	public class Enemy
	{
		public string Uid;
		public TypeManager Type;

		[NonSerialized]
		[HideInInspector]
		public string UniqueUid;
	}
}
