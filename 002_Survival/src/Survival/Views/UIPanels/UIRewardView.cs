/*
 * Reward window with a dublon counter, a take button, a double button that can be hidden, and a
 * row of reward cells filled by index.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UIRewardView : AbstractWindowPrefab
    {
        [SerializeField] private UIDublonView _dublon;
        [SerializeField] private Image _box;
        [SerializeField] private UISimpleButton _take;
        [SerializeField] private UISimpleButton _double;
        [SerializeField] private UIIslandRewardCell[] _rewards;

        private void Start()
        {
            // Places the box half the camera's pixel height plus 85 below the local origin; for
            // example, a 1080-pixel-high camera gives y = -(540 + 85) = -625.
            _box.transform.localPosition = new Vector3(0, -Camera.main.pixelHeight / 2f - 85f, 0);
        }

        public void Listen(Action onTake, Action onDouble)
        {
            _dublon.Show();
            _take.Listen(onTake);
            _double.Listen(onDouble);
        }

        public override void Unlisten()
        {
            _take.Unlisten();
            _double.Unlisten();
        }

        public void SetDoubleButtonActive(bool active)
        {
            _double.gameObject.SetActive(active);
        }
        
        public void SetDublon(int count)
        {
            _dublon.SetDublon(count);
        }

        public void SetReward(int index, string icon, string amount)
        {
            // The index must lie within the _rewards array.
            _rewards[index].Set(icon, amount);
        }
    }
}
