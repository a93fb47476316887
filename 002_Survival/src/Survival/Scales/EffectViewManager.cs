/*
 * Tracks which effect uids have a view and keeps at most one per head, the part before the first
 * dot. A new uid with a head already shown replaces the old uid and changes the existing view;
 * otherwise a new view is added.
 */
using Survival.Scales.DataBase;
using System.Collections.Generic;

namespace Survival.Scales
{
    public class EffectViewManager
    {
        private readonly EffectPanelManager _effectPanelManager;

        private List<string> _effects = new List<string>();

        public EffectViewManager(EffectPanelManager effectPanelManager)
        {
            _effectPanelManager = effectPanelManager;
        }

        public void Create(EffectData effect)
        {
            var effectViews = effect.View;
            var uid = effect.Uid;
            // For "Thirst.norm" the head is "Thirst", so a later "Thirst.low" replaces it instead
            // of adding a second icon.
            var head = uid.Split('.')[0];
            var same = _effects.Find(e => e.Split('.')[0] == head);
            if (same != null)
            {
                _effects.Remove(same);
                _effects.Add(uid);
                _effectPanelManager.ChangeEffect(uid, effectViews, effect.HintKey);
                return;
            }

            _effects.Add(uid);
            _effectPanelManager.AddEffect(uid, effectViews, effect.HintKey);
        }

        public void Remove(string uid)
        {
            // Only an exact uid that is tracked reaches the panel; unknown uids do nothing.
            if (_effects.Remove(uid))
            {
                _effectPanelManager.RemoveEffect(uid);
            }
        }
    }
}
