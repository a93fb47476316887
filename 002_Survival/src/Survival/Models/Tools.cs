/*
 * Serializable tool entry: name, draw and use names, damage delay, mesh object and sets of audio
 * clips.
 */
using System;
using UnityEngine;
using Zenject;

namespace Survival.Models {
	[Serializable]
	public class Tools
	{
		public string Name;//tool name
		public string Draw;
		public string Use;
		public float DelayDamage;
		public GameObject MeshObject;
		public ToolsAudio[] Clips;	
	}
}
