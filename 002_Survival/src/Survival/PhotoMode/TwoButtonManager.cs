/*
 * Window that shows a captured photo with share, save and close buttons. Open stores the sprite
 * and the two callbacks, and Listen later hands them to the view, so Open has to run before Listen
 * or the view gets nulls.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.PhotoMode.Helper;
using Survival.PhotoMode.View;
using UnityEngine;

namespace Survival.PhotoMode
{
    public class TwoButtonManager :  AbstractWindowManager, IOpen<TwoButtonManager.Data>
    {
        public class Data
        {
            public Sprite Sprite;
            public Action OnShare;
            public Func<bool> OnSave;
        }
        
        private readonly OnBack _onBack;
        private readonly TwoButtonView _view;
        private Sprite _sprite;
        private Action _onShare;
        private Func<bool> _onSave;
        
        public TwoButtonManager(TwoButtonView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(_onShare, OnSave, OnClose);
            _view.SetImage(_sprite);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// Wraps the save callback so that the view's hint appears only when the save reports
        /// success.
        /// </summary>
        private void OnSave()
        {
            if(_onSave())
            {
                _view.ShowHint(); 
            }
        }

        public void Open(Data value)
        {
            _sprite = value.Sprite;
            _onShare = value.OnShare;
            _onSave = value.OnSave;
        }
    }
}
