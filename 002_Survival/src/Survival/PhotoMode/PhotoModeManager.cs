/*
 * Runs the photo-mode window. Showing it pauses the game, reports analytics and turns the photo
 * camera on, and the home button undoes those steps. Listen gives one Joystick to both the camera
 * manager and the view, so the view's touch controls steer the camera. The action button captures
 * a texture, saves it as a JPG, loads the file back as a sprite and then opens the
 * TwoButtonManager window with share and save callbacks. Those callbacks use the texture and file
 * name kept by the last capture, so they only work after OnAction has run.
 */
using System;
using System.IO;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using Survival.PhotoMode.Camera;
using Survival.PhotoMode.Camera.Controllers;
using Survival.PhotoMode.Helper;
using Survival.PhotoMode.View;
using UnityEngine;
using Zenject;

namespace Survival.PhotoMode
{
    public class PhotoModeManager : AbstractWindowManager
    {
        /// <summary>
        /// Holds the signal that opens the TwoButtonManager window; its Data type is the one
        /// TwoButtonManager.Open accepts.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<TwoButtonManager, TwoButtonManager.Data> Photo;

            public Transitions(WindowsController window)
            {
                Photo = window.Window<TwoButtonManager, TwoButtonManager.Data>();
            }
        }
        
        private readonly UIPhotoModeView _modeView;
        private readonly OnBack _onBack;
        private readonly CameraManager _cameraManager;
        private readonly FileTexture _fileTexture;
        private readonly LocalizationManager _localizationManager;
        private readonly Transitions _transitions;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly PauseSettings _pauseSettings;
        
        /// <summary>
        /// File name from the save in OnAction; OnShare shares this file.
        /// </summary>
        private string _filename;
        private Texture2D _photo;

        public PhotoModeManager(UIPhotoModeView modeView, OnBack onBack, CameraManager cameraManager, FileTexture fileTexture, 
            LocalizationManager localizationManager, AnalyticsRaft analyticsRaft, Transitions transitions, PauseSettings pauseSettings) : base(modeView)
        {
            _modeView = modeView;
            _onBack = onBack;
            _cameraManager = cameraManager;
            _fileTexture = fileTexture;
            _localizationManager = localizationManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _pauseSettings = pauseSettings;
        }

        public override void Listen()
        {
            // The same instance has to reach both calls: the view writes stick and touchpad input
            // into it, and the camera manager is given it to read.
            var joystick = new Survival.PhotoMode.Camera.Controllers.Joystick();
            _cameraManager.Listen(joystick);
            _modeView.Listen(OnAction, OnHome, joystick);
        }

        public override void Show()
        {
            // Paused here with true and resumed with false only in OnHome.
            _pauseSettings.Fire(true);
            
            _analyticsRaft.PhotoOpen();
            _cameraManager.Show(true);
            base.Show();
        }
        
        private void OnAction()
        {
            _photo = _cameraManager.GetPhoto();
            _filename = FileTexture.SaveToJpg(_photo, "raft", string.Empty);
            // LoadImage reports back through a callback, so the next window opens when PhotoReady
            // receives the sprite, not when this method returns.
            _fileTexture.LoadImage(_filename, PhotoReady);
            _analyticsRaft.PhotoCreate();
        }

        private void PhotoReady(Sprite sprite)
        {
            var data = new TwoButtonManager.Data
            {
                Sprite = sprite,
                OnShare = OnShare,
                OnSave = OnSave
            };
            _transitions.Photo.Fire(data);
        }

        private bool OnSave()
        {
            _analyticsRaft.PhotoDownload();
            // Two fixed Android download folders are tried in turn. If neither exists, the photo
            // goes to the share sheet instead and false is returned, so TwoButtonManager shows no
            // save hint.
            var path = "/storage/emulated/0/download";

            if (!Directory.Exists(path))
            {
                path = "/mnt/sdcard/download";
                
                if (!Directory.Exists(path))
                {
                    Debug.LogErrorFormat("[{0}]| can't find path for save photo", GetType());
                    OnShare();
                    return false;
                }
            }
            
            // True when SaveToJpg returns a non-empty name for the copy written with the found
            // folder.
            return !String.IsNullOrEmpty(FileTexture.SaveToJpg(_photo, string.Empty, path));
        }

        private void OnShare()
        {
            var text = _localizationManager.Get("Sharing.Text");
            Plugins.NativeShare.Share.Sharing(_localizationManager.Get("Sharing.Header"), text, _filename);
            _analyticsRaft.PhotoShare();
        }

        private void OnHome()
        {
            _onBack.Fire();
            _cameraManager.Show(false);
            _pauseSettings.Fire(false);
        }

        public override void Unlisten()
        {
            _modeView.Unlisten();
        }
    }
}
