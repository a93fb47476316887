/*
 * A serializable input axis that stores a raw value and reports it reshaped by a sensitivity curve
 * applied to its magnitude, keeping the sign.
 */
using System;
using Acme.Joys.Interfaces;
using UnityEngine;

namespace Acme.Joys
{
    [Serializable]
    public class Axis : IAxis
    {
        [SerializeField] private AnimationCurve _sensitivity = AnimationCurve.Linear(0, 0, 1, 1);

        [SerializeField] private float _value;

        /// <summary>
        /// With the default linear curve, -0.5 gives curve(0.5) = 0.5, and multiplying by the sign
        /// -1 gives -0.5.
        /// </summary>
        public float Value => _sensitivity.Evaluate(Mathf.Abs( _value)) * Mathf.Sign(_value);
        
        public void Set(float value)
        {
            _value = value;
        }
    }
}
