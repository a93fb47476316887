/*
 * Shows game-over texts and three statistics. Show expects at least three values, in days, kills,
 * resources order. Hide sets the animator's "Hide" flag and waits 0.5 s before deactivating and
 * calling onComplete. Listen and Unlisten wire and clear the next button.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.GameOver
{
    public class StatisticsWindowView : AbstractWindowPrefab
    {
#pragma warning disable 649
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _heading;
        [SerializeField] private Text _subHeader;
        [SerializeField] private Text _gameTime;
        [SerializeField] private Text _sharkKills;
        [SerializeField] private Text _resource;
        [SerializeField] private Button _next;
#pragma warning restore 649

        public void SetHeading(string text)
        {
            _heading.text = text;
        }
        
        public void SetSubheader(string text)
        {
            _subHeader.text = text;
        }

        public void Show(long[] statistic)
        {
            // Fewer than three values makes these indexes throw IndexOutOfRangeException.
            _gameTime.text = statistic[0].ToString();
            _sharkKills.text = statistic[1].ToString();
            _resource.text = statistic[2].ToString();
        }

        public override void Hide(Action onComplete)
        {
            _animator.SetBool("Hide", true);
            DOVirtual.DelayedCall(0.5f, () =>
            {
                gameObject.SetActive(false);
                onComplete();
            });
        }

        public void Listen(Action onNext)
        {
            _next.ListenClick(onNext);
        }

        public override void Unlisten()
        {
            _next.UnlistenAll();
        }
    }
}
