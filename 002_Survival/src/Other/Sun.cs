using Acme.Cloud.DataService.Interfaces;
using Observer;
using Other.ScriptableObject;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using UnityEngine;
using Zenject;

namespace Other
{
    /// <summary>
    /// The sun of the day cycle. It counts the world time (the "WorldTime" observer, in seconds,
    /// kept in the save between scenes); State runs from 0 (dawn) to 1 over a day of
    /// WorldTime.SecondsInDay seconds and wraps to 0; the sun turns with it, and the "Time"
    /// characteristic follows the clock in minutes from midnight, so its states (night, day,
    /// evening) start and end their effects.
    /// </summary>
    public class Sun : MonoBehaviour
    {
        private const string SaveKey = "world.time";
        private const int MinutesInDay = 1440;
        /// <summary>Dawn is at six in the morning.</summary>
        private const int DawnMinute = 360;

        [SerializeField] private GameObject _view;

        [Inject] private WorldTime _worldTime;
        [Inject] private ObserverManager _observers;
        [Inject] private IDataService _dataService;
        [Inject] private ICharacteristicManager _characteristics;

        private Observer.Models.Observable<float> _time;

        public float State { get; private set; }

        public void Show(bool show)
        {
            (_view != null ? _view : gameObject).SetActive(show);
        }

        private void Start()
        {
            _time = (Observer.Models.Observable<float>) _observers.GetObserver<float>("WorldTime");
            _time.Value = _dataService.GetFloat(SaveKey, 0f);
            Turn();
            _characteristics.AddCharacteristic("Time", Minute());
        }

        private void Update()
        {
            _time.Value += Time.deltaTime;
            Turn();

            var clock = _characteristics.GetCharacteristic("Time");
            var minute = Minute();
            if (clock != null && clock.Value != minute)
            {
                _characteristics.Change("Time", new ChangesData(EffectType.increment, 0, minute - clock.Value, "Time"));
            }
        }

        private void Turn()
        {
            State = _time.Value % _worldTime.SecondsInDay / _worldTime.SecondsInDay;
            transform.localEulerAngles = new Vector3(State * 360f, transform.localEulerAngles.y, 0f);
        }

        private int Minute()
        {
            return ((int) (State * MinutesInDay) + DawnMinute) % MinutesInDay;
        }

        private void OnDestroy()
        {
            if (_time == null)
                return;
            _dataService.SetFloat(SaveKey, _time.Value);
            _dataService.Save();
        }
    }
}
