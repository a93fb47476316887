/*
 * Serializable holder of two Select lists, support steps and main steps. Both are created empty,
 * so neither is null on a new instance.
 */
using System.Collections.Generic;
using InteractableInterface;
using UnityEngine;

namespace Quests
{
    [System.Serializable]
    public class SelectSteps
    {  
        public List<Select> SupportSteps = new List<Select>();
        public List<Select> MainSteps = new List<Select>();
    }
}
