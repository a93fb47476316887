/*
 * Serializable pair of a string key and a long value.
 */
using UnityEngine;
using System;

namespace Survival.Models
{
	[Serializable]
	public class LongEntry
	{
		public string Key;
		public long Value;
    }
}
