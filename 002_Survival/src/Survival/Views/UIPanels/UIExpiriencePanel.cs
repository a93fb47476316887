/*
 * Queues incoming amount strings and reveals them one at a time on the first inactive text object,
 * waiting 0.35 seconds between steps, all through a single coroutine. Show adds to the queue and
 * starts the coroutine only if none is running; Listen restarts it for leftover entries, and
 * Unlisten stops it and hides every text object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIExpiriencePanel : MonoBehaviour
    {
        [SerializeField] private Text[] _objects;

        private List<string> _list = new List<string>();
        private Coroutine _routine;

        public void Show(string amount)
        {
            if (!gameObject.activeInHierarchy)
                return;
            
            _list.Add(amount);

            if (_routine != null)
                return;

            _routine = StartCoroutine(ShowElement());
        }

        private IEnumerator ShowElement()
        {
            while (_list.Count > 0)
            {
                // If every text object is still active, nothing is taken from the queue, and the
                // loop waits and tries again.
                var exp = _objects.FirstOrDefault(f => !f.gameObject.activeSelf);

                if (exp != null)
                {
                    exp.text = _list[0];
                    exp.gameObject.SetActive(true);
                    _list.RemoveAt(0);
                }

                yield return new WaitForSeconds(0.35f);
            }

            // Cleared on exit so that the next Show can start a new run.
            _routine = null;
        }

        public void Listen()
        {
            if (_list.Count == 0)
                return;
            
            if (gameObject && gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                _routine = StartCoroutine(ShowElement());
            }
        }

        public void Unlisten()
        {
            if(_routine != null)
            {
                try
                {
                    StopCoroutine(_routine);
                    _routine = null;
                }
                catch
                {
                    _routine = null;
                    return;
                }
            }

            foreach (var text in _objects)
            {
                if (text)
                    text.gameObject.SetActive(false);
            }
        }
    }
}
