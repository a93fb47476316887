/*
 * Holds one player status: its settings, a current value and timers. Value is set from outside
 * through SetValue, and the color and alert helpers derive from the value, the maximum and the
 * settings.
 */
using Survival.Scales.Interfaces;
using System;
using Zenject;
using UnityEngine;

namespace Survival.Scales.Statuses
{
    [Serializable]
    public class Status : IStatus
    {
        [Serializable]
        public class Settings
        {
            public string Uid;
            public bool Limit;
            public int Maximum;
            public int Start;
            public int Decreasing;
            public float Delay;
            public float PeriodAdv;
            public int Damage;
            public float DelayDamage;
            public int RegenerateValue;
            public float RegeneratePeriod;

            public Gradient Gradient;
            public int[] Alerts;
        }

        #region Fields

        private readonly Settings _data;
        
        [Inject] private readonly ICharacteristicManager _characteristicsManager;

        private float _nextTimeDamage;

        #endregion

        #region Propertyes

        public string Uid
        {
            get { return _data.Uid; }
        }

        public int Value { get; private set; }

        public float TimerAdv { get; set; }

        public float Timer { get; set; }

        public float Period { get { return _data.PeriodAdv; } }

        public int Start { get { return _data.Start; } }
        
        public int Maximum
        {
            get { return _data.Maximum; }
            // Writes into the settings object, so anything else sharing that Settings instance
            // sees the new maximum.
            set { _data.Maximum = value; }
        }
        
        public int Regenerate
        {
            get { return _data.RegenerateValue; }
            set { _data.RegenerateValue = value; }
        }
        #endregion

        public Status(Settings data)
        {
            _data = data;
        }

        public int CurrentAlertStep { get; set; }

        public void SetValue(int value)
        {
            Value = value;
        }

        public float Normalized()
        {
            // Value 30 of Maximum 120 gives 0.25; a Maximum of 0 gives infinity or NaN under float
            // division instead of throwing.
            return (float)Value / (float)Maximum;
        }

        public Color CurrentColor()
        {
            // Maps the normalized value through the gradient, e.g. 0.25 reads the gradient at a
            // quarter of its length.
            return _data.Gradient.Evaluate(Normalized());
        }

        public float CurrentAlertNormilized()
        {
            // An alert entry of 25 gives 0.25; CurrentAlertStep must be a valid index into Alerts.
            return _data.Alerts[CurrentAlertStep] / 100f;
        }
    }
}
