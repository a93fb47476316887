/*
 * Serializable tool settings with name, mesh object, draw and use names and damage delay.
 */
using System;
using UnityEngine;
using Zenject;

namespace Survival.Models {
	[Serializable]
	public class ToolsSettings
	{
		public string Name;
		public GameObject ObjectMesh;
		public string Draw;
		public string Use;
		public float DelayDamage;
	}
}
