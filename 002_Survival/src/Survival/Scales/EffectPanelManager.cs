/*
 * Adapts effect view records into calls on the UiEffectPanel HUD view. It resolves sprites by
 * image uid from UIAtlases and passes the fill values through. Add and Change always apply the
 * background first; an empty icon image makes Add skip the icon and makes Change remove the
 * existing one. The DI container is passed on so the panel can inject the hint object it creates.
 */
using Acme.Gui.Interfaces;
using ModestTree;
using Survival.Scales.DataBase;
using Survival.Scales.UI;
using Zenject;
using UnityEngine;
using Other.UISupport;

namespace Survival.Scales
{
    public class EffectPanelManager: IHud
    {
        private readonly UiEffectPanel _view;
        private readonly DiContainer _di;

        public EffectPanelManager(UiEffectPanel uiEffectPanel, DiContainer di)
        {
            _view = uiEffectPanel;
            _di = di;
        }
        public string Uid => nameof(EffectPanelManager);
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Places the panel second among its parent's children.
            _view.transform.SetSiblingIndex(1); ;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }
        
        public void AddEffect(string uid, EffectViewData view, string hintKey)
        {
            // The background is set even when the icon part below is skipped.
            SetBackground(view.Background);
                       
            var imageUid = view.Icon.Image;
            if (imageUid.IsEmpty())
            {
                return;
            }
            
            var icon = UIAtlases.GetSprite(imageUid);
            var fill = view.Icon.Fill;
            _view.AddEffect(uid, icon, fill, _di, hintKey);
        }

        public void ChangeEffect(string uid, EffectViewData view, string hintKey)
        {
            SetBackground(view.Background);
                       
            var imageUid = view.Icon.Image;
            // On change, an empty icon removes the icon already shown for this effect group.
            if (imageUid.IsEmpty())
            {
                _view.ClearEffect(uid);
                return;
            }
            
            var icon = UIAtlases.GetSprite(imageUid);
            var fill = view.Icon.Fill;
            _view.ChangeEffect(uid, icon, fill, hintKey);
        }

        public void RemoveEffect(string uid)
        {
            // Removing any effect also hides the shared background.
            _view.ClearBackground();
            _view.ClearEffect(uid);
        }

        /// <summary>
        /// An empty background image leaves the current background as it is.
        /// </summary>
        private void SetBackground(ViewData background)
        {
            var imageUid = background.Image;
            if (imageUid.IsEmpty())
            {
                return;
            }
            
            var fill = background.Fill;
            var icon = UIAtlases.GetSprite(imageUid);
            _view.SetBackGround(icon, fill);
        }
    }
}
