using System;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Button of a paid choice: free, for a video or for dublons. Calls its listener with its index.
    /// </summary>
    public class ButtonWithCost : UISimpleButton
    {
        public enum CostType
        {
            Free,
            Video,
            Dublons
        }

        [SerializeField] private Text _cost;
        [SerializeField] private GameObject _free;
        [SerializeField] private GameObject _video;
        [SerializeField] private GameObject _dublons;

        private CostType _type;
        private Action<int> _onClick;
        private int _index;

        public void Listen(Action<int> click, int index)
        {
            _onClick = click;
            _index = index;
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _onClick = null;
        }

        /// <summary>
        /// A cost above 0 is paid in dublons, 0 is free and below 0 is paid by a video.
        /// </summary>
        public void SetType(int cost)
        {
            _type = cost > 0 ? CostType.Dublons : cost == 0 ? CostType.Free : CostType.Video;
            if (_cost != null)
            {
                _cost.text = cost > 0 ? cost.ToString() : string.Empty;
            }

            SetActive(_free, _type == CostType.Free);
            SetActive(_video, _type == CostType.Video);
            SetActive(_dublons, _type == CostType.Dublons);
        }

        /// <summary>
        /// The kind of cost (hides Object.GetType, as the respawn window compares it).
        /// </summary>
        public new CostType GetType()
        {
            return _type;
        }

        protected override void Click()
        {
            base.Click();
            _onClick?.Invoke(_index);
        }

        private static void SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}
