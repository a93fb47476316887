/*
 * Builds a quest card. The object's name selects the localized quest title and text and the
 * quest's current progress. Each step row on the card is either filled from that progress or
 * hidden.
 */
using Acme.Helpers;
using Acme.Localization.Controllers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using Quests;
using UnityEngine;
namespace InteractableDescription.Managers
{
    public class QuestDescriptionManager : BaseDescriptionManager
    {
        private readonly DescriptionBase _db;
        private readonly LocalizationManager _localization;
        private readonly QuestManager _questManager;

        public QuestDescriptionManager(DescriptionBase db, LocalizationManager localization, QuestManager questManager)
        {
            _db = db;
            _localization = localization;
            _questManager = questManager;
        }
        
        public override ObjectDescriptionType Type => ObjectDescriptionType.Quest;
        public override DescriptionType TypeDescription => DescriptionType.Quest;

        public override void Show(BaseObjectDescription obj, BaseDescription description)
        {
            var card = (QuestDescription) description;
            var title = _localization.Get("Quest.Name", obj.Name);
            var text = _localization.Get("Quest.Description", obj.Name);
            var quest = _questManager.GetQuestProgress(obj.Name);
            var i = 0;
            // Rows map to quest steps by index, and rows beyond the quest's step count are
            // deactivated. For example, with five rows and three steps, rows 4 and 5 hide. Each
            // row's title comes from the description entry "<name>.Step<n>", numbered from 1.
            foreach (var step in card.Steps)
            {
                if (i + 1 > quest.Steps.Length)
                {
                    step.Deactivate();
                    continue;
                }

                var questStep = quest.Steps[i];
                step.Activate();
                var desc = _db.GetDescription($"{obj.Name}.Step{i+1}");
                var stepTitle =  _localization.Get(desc.TitleKey);
                // A localized title ending in "#" is shown without counters once the marks are
                // trimmed. Otherwise the progress is appended, so a step at 2 of 5 reads "<title>
                // 2/5".
                if (stepTitle.EndsWith("#"))
                {
                    stepTitle = stepTitle.TrimEnd('#');
                    step.Set(stepTitle,questStep.IsFinish);
                }
                else
                {
                    step.Set($"{stepTitle} {questStep.Now}/{questStep.Need}",questStep.IsFinish);
                }
                
                i++;
            }
            // The card also receives obj.OnHide as a callback, and then the object takes the
            // view's transform and Draw method, as in the other managers.
            card.Init(title, text, (RectTransform)obj.transform,obj.OnHide);
            obj.Init(description.transform, description.Draw);
        }
    }
}
