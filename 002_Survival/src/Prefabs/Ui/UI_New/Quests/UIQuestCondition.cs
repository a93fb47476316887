/*
 * Fills one condition row: sets the icon by sprite name through UISupport, writes the given text
 * and resets the text colour to white.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Other.UISupport;

namespace Prefabs.Ui.UI_New.Quests
{
    public class UIQuestCondition : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _text;

        public void Set(string icon, string text)
        {
            UISupport.SetSprite(_icon, icon);
            _text.text = text;
            _text.color = Color.white;
        }
    }
}
