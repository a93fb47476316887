/*
 * Plain data for the splash view: ItemAdd carries an icon, a title and optional sub-entries, and
 * each SplashSub holds sprite names and text for one SubMessage row.
 */
namespace Survival.Views.PrimitiveView.Models
{
	using UnityEngine;

	public struct ItemAdd
	{
		public ItemAdd(Sprite icon, string name, SplashSub[] subs)
		{
			Icon = icon;
			Name = name;
			Subs = subs;
		}
		
		/// <summary>
		/// Leaves Subs null, which SplashView treats the same as an empty array.
		/// </summary>
		public ItemAdd(Sprite icon, string name)
		{
			Icon = icon;
			Name = name;
			Subs = null;
		}
		
		public Sprite    Icon;
		public string    Name;
		public SplashSub[] Subs;
	}

	
	public struct SplashSub
	{
		public SplashSub(string icon, string text, string background)
		{
			Icon = icon;
			Text = text;
			Background = background;
		}
		
		public string Icon;
		public string Text;
		public string Background;
	}
}
