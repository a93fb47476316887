/*
 * A serializable set of player inputs: pitch and yaw look axes, forward, sideways and sprint axes,
 * three buttons, and a sensitivity value.
 */
using System;
using Acme.Joys.Interfaces;
using UnityEngine;

namespace Acme.Joys
{
    [Serializable]
    public class JoysPlayer
    {
        [SerializeField] private float _sensitivity = 1f;

        public float Sensitivity
        {
            // The getter scales the stored value, so setting 1 and reading it back gives 1.2.
            get => _sensitivity * 1.2f;
            set => _sensitivity = value;
        }
        public IAxis Pitch = new Axis();
        public IAxis Yaw = new Axis();
        public Axis Straight = new Axis();
        public Axis Sideways = new Axis();
        public Axis Sprint = new Axis();
        public Button Jump = new Button();
        public Button Crouch = new Button();
        public Button AutoAim = new Button();
    }
}
