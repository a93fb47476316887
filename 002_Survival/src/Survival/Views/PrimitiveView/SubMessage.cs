/*
 * One row of the splash view: Set loads the icon and background sprites by name through SetSprite
 * and writes the label text.
 */
namespace Survival.Views.PrimitiveView
{
	using global::Other.UISupport;
	using UnityEngine;
	using UnityEngine.UI;

	public class SubMessage : MonoBehaviour
	{
		[SerializeField]
		private Image _icon;

		[SerializeField]
		private Text _lable;

		[SerializeField]
		private Image _background;

		public void Set(string spriteName, string text, string background)
		{
			_icon.SetSprite(spriteName);
			_lable.text = text;
			_background.SetSprite(background);
		}
	}
}
