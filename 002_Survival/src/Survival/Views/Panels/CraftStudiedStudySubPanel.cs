/*
 * Study sub-panel that shows how long studying takes and wires its study button to a callback via
 * Listen and Unlisten.
 */
using Acme.Helpers;
using Acme.Utils;
using Containers.Controllers;
using Save;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class CraftStudiedStudySubPanel : MonoBehaviour
    {
        [SerializeField] private Text _timer;
        [SerializeField] private UISimpleButton _study;

        public void Listen(System.Action onStudy)
        {
            _study.Listen(onStudy);
        }

        public void Unlisten()
        {
            _study.Unlisten();
        }

        /// <summary>
        /// Timer is in seconds and is formatted by TimeUtil.GetHMSFromSecons.
        /// </summary>
        public void Set(int timer)
        {
            _timer.text = TimeUtil.GetHMSFromSecons(timer);
        }
    }
}
