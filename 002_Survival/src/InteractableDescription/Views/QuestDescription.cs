using System;
using System.Collections.Generic;
using InteractableDescription.Enums;
using UnityEngine;

namespace InteractableDescription.Views
{
    /// <summary>
    /// Quest title, text and one row per step; tells the quest object when it closes.
    /// </summary>
    public class QuestDescription : BaseDescription
    {
        public List<QuestDescriptionStep> Steps = new List<QuestDescriptionStep>();

        public override DescriptionType Type => DescriptionType.Quest;

        public void Init(string title, string text, RectTransform target, Action onHide)
        {
            Fill(title, text, target, onHide);
        }
    }
}
