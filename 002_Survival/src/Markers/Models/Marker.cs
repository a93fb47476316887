using System;
using UnityEngine;

namespace Markers.Models
{
    /// <summary>
    /// A tappable hud icon over a world position (a crate, a corpse, an enemy, a resource).
    /// </summary>
    public class Marker
    {
        public readonly string Id;
        public readonly string Icon;
        public readonly Color Color;
        public readonly Color SelectColor;
        public readonly bool Pulse;
        public readonly bool IsClickable;
        public readonly bool IsOnEdge;

        private readonly Action _onClick;

        public Vector3 Position { get; set; }
        /// <summary>Size on screen; the view multiplies its base size by Scale.</summary>
        public float Size { get; }
        public float Scale { get; set; } = 1f;
        /// <summary>Shown as selected even when the player is not near.</summary>
        public bool IsAlwaysSelect { get; set; }
        /// <summary>Shown even when off screen or far away (while the tutorial points at it).</summary>
        public bool IsAlwaysVisible { get; set; }
        /// <summary>Uid under which the marker's hud element is found in the interactable tree.</summary>
        public string SupportUid => Id;

        public Marker(string id, string icon, Vector3 position, float size, Color color, Color selectColor,
            bool pulse, bool isClickable, bool isAlwaysVisible, Action onClick, bool isOnEdge = false)
        {
            Id = id;
            Icon = icon;
            Position = position;
            Size = size;
            Color = color;
            SelectColor = selectColor;
            Pulse = pulse;
            IsClickable = isClickable;
            IsAlwaysVisible = isAlwaysVisible;
            _onClick = onClick;
            IsOnEdge = isOnEdge;
        }

        /// <summary>
        /// Runs the marker's action when it takes taps.
        /// </summary>
        public void Click()
        {
            if (IsClickable)
            {
                _onClick?.Invoke();
            }
        }
    }
}
