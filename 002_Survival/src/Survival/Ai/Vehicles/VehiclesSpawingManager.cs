using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Signals;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Ai.Vehicles
{
    /// <summary>
    /// Named vehicles (rafts carrying enemies) that follow their points. Reaching point i fires
    /// VehicleArrivedToPoint(name, i); the riders steer them with VehicleManagement, VehiclePause
    /// and VehicleDestroy. They stand while the game is paused, as their riders do, and a wait
    /// runs down only while it is not.
    /// </summary>
    public class VehiclesSpawingManager : ITickable, IDisposable
    {
        /// <summary>
        /// Speed units per second by which a smooth change approaches its speed.
        /// </summary>
        private const float SMOOTH_RATE = 1f;

        private readonly DiContainer _container;
        private readonly VehicleArrivedToPoint _arrived;
        private readonly VehicleManagement _management;
        private readonly VehiclePause _pause;
        private readonly VehicleDestroy _destroy;
        private readonly Pause _gamePause;
        private readonly Dictionary<string, Vehicle> _vehicles = new Dictionary<string, Vehicle>();
        private bool _isPaused;

        public VehiclesSpawingManager(DiContainer container, VehicleArrivedToPoint arrived, VehicleManagement management,
                                      VehiclePause pause, VehicleDestroy destroy, Pause gamePause)
        {
            _container = container;
            _arrived = arrived;
            _management = management;
            _pause = pause;
            _destroy = destroy;
            _gamePause = gamePause;
            _management.Listen(OnManagement);
            _pause.Listen(OnPause);
            _destroy.Listen(OnDestroy);
            _gamePause.Listen(OnGamePause);
        }

        public void Dispose()
        {
            _management.Unlisten(OnManagement);
            _pause.Unlisten(OnPause);
            _destroy.Unlisten(OnDestroy);
            _gamePause.Unlisten(OnGamePause);
        }

        /// <summary>
        /// Creates the vehicle at points[0] heading for points[1]; a vehicle of the same name is
        /// replaced.
        /// </summary>
        public GameObject Spawn(string name, GameObject prefab, Vector3[] points, float speed)
        {
            OnDestroy(name);
            var obj = _container.InstantiatePrefab(prefab);
            obj.transform.position = points[0];
            _vehicles[name] = new Vehicle { Object = obj, Points = points, Next = 1, Speed = speed, TargetSpeed = speed };
            return obj;
        }

        public void Tick()
        {
            if (_isPaused)
                return;
            foreach (var pair in _vehicles.ToList())
            {
                var vehicle = pair.Value;
                if (vehicle.Object == null)
                {
                    _vehicles.Remove(pair.Key);
                    continue;
                }
                if (vehicle.Wait > 0f)
                {
                    vehicle.Wait -= Time.deltaTime;
                    continue;
                }
                if (vehicle.Next >= vehicle.Points.Length)
                    continue;

                vehicle.Speed = Mathf.MoveTowards(vehicle.Speed, vehicle.TargetSpeed, SMOOTH_RATE * Time.deltaTime);
                var transform = vehicle.Object.transform;
                var target = vehicle.Points[vehicle.Next];
                transform.position = Vector3.MoveTowards(transform.position, target, vehicle.Speed * Time.deltaTime);
                if (transform.position == target)
                {
                    vehicle.Next++;
                    _arrived.Fire(pair.Key, vehicle.Next - 1);
                }
            }
        }

        private void OnManagement(string name, VehicleChanges changes)
        {
            if (!_vehicles.TryGetValue(name, out var vehicle))
                return;
            if (changes.Passenger != null)
            {
                // The rider leaves the vehicle and stays where it is.
                if (changes.Passenger.transform.parent == vehicle.Object.transform)
                    changes.Passenger.transform.SetParent(null, true);
                return;
            }
            vehicle.TargetSpeed = changes.Speed;
            if (!changes.Smooth)
                vehicle.Speed = changes.Speed;
        }

        private void OnPause(string name, float time)
        {
            if (_vehicles.TryGetValue(name, out var vehicle))
                vehicle.Wait = time;
        }

        private void OnGamePause(bool pause)
        {
            _isPaused = pause;
        }

        private void OnDestroy(string name)
        {
            if (!_vehicles.TryGetValue(name, out var vehicle))
                return;
            _vehicles.Remove(name);
            if (vehicle.Object != null)
                Object.Destroy(vehicle.Object);
        }

        private class Vehicle
        {
            public GameObject Object;
            public Vector3[] Points;
            public int Next;
            public float Speed;
            public float TargetSpeed;
            /// <summary>Seconds of game time it still stands (VehiclePause).</summary>
            public float Wait;
        }

        /// <summary>
        /// A new speed (at once, or smoothly), or a passenger that gets off.
        /// </summary>
        public class VehicleChanges
        {
            public readonly float Speed;
            public readonly bool Smooth;
            public readonly GameObject Passenger;

            public VehicleChanges(float speed) : this(speed, false)
            {
            }

            public VehicleChanges(float speed, bool smooth)
            {
                Speed = speed;
                Smooth = smooth;
            }

            public VehicleChanges(GameObject passenger)
            {
                Passenger = passenger;
            }
        }
    }
}
