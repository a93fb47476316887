/*
 * Shows active effects as UiEffect icons under a group transform, plus one shared background
 * image. Icons are added from a prefab, then found, changed and cleared by uid head, so at most
 * one icon per head is expected. Cleared icons play their off animation, leave the list at once
 * and are destroyed one second later.
 */
using Acme.Gui.Abstractions;
using Survival.Views.HintStatus;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Scales.UI
{
    public class UiEffectPanel : AbstractPanel
    {
        [SerializeField] private Transform _group;
        [SerializeField] private Image _background;        
        [SerializeField] private UiEffect _effectPrefab;        
        
        private List<UiEffect> _effects = new List<UiEffect>();
        
        public void SetBackGround(Sprite image, float alpha)
        {
            // Alpha below 0.01 hides the background instead of showing it nearly transparent.
            if(alpha < 0.01)
            {
                ClearBackground();
                return;
            }
            
            _background.sprite = image;
            var color = _background.color;
            color.a = alpha;
            _background.color = color;
            _background.enabled = true;
        }

        public void ClearBackground()
        {
            _background.enabled = false;
        }

        public void AddEffect(string uid, Sprite icon, float fill, DiContainer di, string hintKey)
        {
            // Each new icon needs a HintStatusComponent on the prefab; its object is injected
            // through the container after the hint key is set.
            var effect = Instantiate(_effectPrefab, _group);
            effect.Initialize(uid, icon, fill);
            var hint = effect.GetComponent<HintStatusComponent>();
            hint.SetUid(hintKey);
            di.InjectGameObject(hint.gameObject);
            _effects.Add(effect);
        }

        public void ChangeEffect(string uid, Sprite icon, float fill, string hintKey)
        {
            // Matches by head, so "Hunger.low" finds the icon created for "Hunger.norm" and takes
            // over its uid.
            var effect = _effects.Find(e => GetHead(e.Uid) == GetHead(uid));
            if (effect == null)
            {
                return;
            }
            
            effect.GetComponent<HintStatusComponent>().SetUid(hintKey);

            effect.Change(uid, icon, fill);
        }

        public void ClearEffect(string uid)
        {
            var effect = _effects.Find(e => GetHead(e.Uid) == GetHead(uid));
            if (effect == null)
            {
                return;
            }

            effect.Off();
            _effects.Remove(effect);
            // The object stays for one second after the "Off" trigger; it is already out of the
            // list, so a new icon with the same head can be added meanwhile.
            Object.Destroy(effect.gameObject, 1f);
        }

        private string GetHead(string uid)
        {
            return uid.Split('.')[0];
        }
    }
}
