using UnityEngine;
using UnityEngine.UI;

namespace InteractableDescription.Views
{
    /// <summary>
    /// One step row of a quest description: its text and a done mark.
    /// </summary>
    public class QuestDescriptionStep : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private GameObject _done;

        public void Set(string text, bool isFinish)
        {
            _text.text = text;
            if (_done != null)
                _done.SetActive(isFinish);
        }
    }
}
