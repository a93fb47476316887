/*
 * A cover shown over the screen while an ad plays. Show moves it to the top of the HUD or of a
 * canvas and activates it; Hide deactivates it and moves it back under the project context.
 * Getting the application focus back while it is shown also hides it.
 */
using Acme.Gui;
using UnityEngine;
using Zenject;

namespace DefaultNamespace
{
    public class AdvertiseSplash : MonoBehaviour
    {
        private bool _show;
        private void Start()
        {
            DontDestroyOnLoad(this);
        }

        public void Show()
        {
            SetParent();
            gameObject.SetActive(true);
            _show = true;
            Debug.Log("************* SHOW SPLASH ***************");
        }

        /// <summary>
        /// Uses the UIHudController's transform if there is one, otherwise the first Canvas found;
        /// SetAsLastSibling puts it after its siblings, and the scale and position resets undo
        /// values carried over from the previous parent.
        /// </summary>
        private void SetParent()
        {
            var parent = transform;
            var hud = FindObjectOfType<UIHudController>();
            
            if (hud == null)
            {
                var canvas = FindObjectOfType<Canvas>();
                
                if (canvas != null)
                {
                    parent = canvas.transform;    
                }
            }
            else
            {
                parent = hud.transform;
            }

            transform.parent = parent;
            transform.SetAsLastSibling();
            transform.localScale = new Vector3(1,1,1);
            transform.localPosition=Vector3.zero;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _show = false;
            // Placing it under the project context keeps it when a scene change destroys the
            // scene's own objects.
            var context = FindObjectOfType<ProjectContext>();
            if (context != null)
            {
                transform.parent = context.transform;
            }
            
            Debug.Log("************* HIDE SPLASH ***************");
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus && _show)
            {
                Hide();
            }
        }
    }
}
