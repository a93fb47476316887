using System;
using InteractableDescription.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace InteractableDescription.Views
{
    /// <summary>
    /// A description pop-up: drawn next to its object, it closes itself when its lifetime runs out.
    /// </summary>
    public abstract class BaseDescription : MonoBehaviour
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _text;
        [SerializeField] private float _lifeTime = 3f;

        private float _timeLeft;
        private Action _onHide;

        public abstract DescriptionType Type { get; }

        /// <summary>
        /// Shows the pop-up for one lifetime.
        /// </summary>
        public void Draw()
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            _timeLeft = _lifeTime;
        }

        /// <summary>
        /// Keeps the pop-up open for one more lifetime.
        /// </summary>
        public void AddLifeTime()
        {
            _timeLeft += _lifeTime;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            var onHide = _onHide;
            _onHide = null;
            if (onHide != null)
                onHide();
        }

        protected void Fill(string title, string text, Transform target, Action onHide = null)
        {
            if (_title != null)
                _title.text = title;
            if (_text != null)
                _text.text = text;
            if (target != null)
                transform.position = target.position;
            _onHide = onHide;
        }

        private void Update()
        {
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0)
                Hide();
        }
    }
}
