/*
 * Serializable container for the placed sections, starting empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Construct.Model
{
	[Serializable]
	public class BuilderJson
	{
		public List<Section> Sections = new List<Section>();
	}
}
