using System.Collections.Generic;
using UnityEngine;

namespace Other.UISupport
{
    /// <summary>
    /// Sprites of the interface looked up by name; a name without art gets a blank sprite of that
    /// name, so the image still shows which sprite it holds.
    /// </summary>
    public static class UIAtlases
    {
        private static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public static Sprite GetSprite(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            Sprite sprite;
            if (_sprites.TryGetValue(name, out sprite) && sprite != null)
            {
                return sprite;
            }

            sprite = Resources.Load<Sprite>(name);
            if (sprite == null)
            {
                sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                sprite.name = name;
            }

            _sprites[name] = sprite;
            return sprite;
        }
    }
}
