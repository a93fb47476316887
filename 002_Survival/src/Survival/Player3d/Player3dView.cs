/*
 * Dresses the 3D player model in the equipped items and reports equipment changes. Pause messages
 * switch the Camera on this object and gate Update, so equipment is only checked while paused;
 * Start dresses the model once at the beginning. UpdateCloth takes a snapshot of the equipment
 * slots. It fires an item's ".off" uid for whatever left a slot and ".on" for whatever arrived.
 * Then it shows every body part, hides all clothing and puts each item back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Signals;
using Survival.Scales.DataBase;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Player3d
{
    public class Player3dView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _player;

        [Header("Одежда")]
        [SerializeField]
        private List<BodyParts> _bodyParts;

        [SerializeField]
        private List<Cloth> _cloth;

        /// <summary>
        /// One clothing model: the item Uid it matches, the item kind it belongs to and the body
        /// parts it covers.
        /// </summary>
        [Serializable]
        private class Cloth
        {
            public string Uid;
            public Things.Enums.ThingClass Type;
            public GameObject Obj;
            public TypeBodyParts[] DisableBodyParts;
        }

        [Inject (Id = "equipment")]
        private Containers.IStorage _equipment;

        [Serializable]
        private class BodyParts
        {
            public TypeBodyParts Type;
            public GameObject Obj;
        }

        private enum TypeBodyParts
        {
            Arms,
            Legs,
            Body,
            Head,
            Foots,
            Hands,
        }

        [Inject]
        private Pause _pause;

        [Inject]
        private readonly CharacteristicChanged _characteristicChanged;

        private bool _isPause;

        private Camera _camera;

        private void Put(Item item)
        {
            if (item == null)
            {
                return;
            }
            // Items with no matching clothing entry leave the model unchanged.
            var obj = _cloth.Find(x=>x.Uid == item.Uid.Uid);
            if (obj == null)
            {
                return;
            }
            DisableBodyParts(obj.DisableBodyParts);
            EnableNeededCloth(item.Kind, obj.Uid);
        }

        private void DisableBodyParts(TypeBodyParts[] parts)
        {
            for (var i = 0; i < _bodyParts.Count; i++)
            {
                if(!parts.Contains(_bodyParts[i].Type))
                {
                    continue;
                }

                _bodyParts[i].Obj.SetActive(false);
            }
        }

        /// <summary>
        /// All clothing of the item's kind is hidden before the matched piece is shown. So when two
        /// equipped items share a kind, the clothing from the later slot stays visible.
        /// </summary>
        private void EnableNeededCloth(Things.Enums.ThingClass type, string uid)
        {
            var allClothOfThisKind = _cloth.FindAll(x => x.Type == type);
            foreach (var c in allClothOfThisKind)
            {
                c.Obj.SetActive(false);
            }

            var thisCloth = _cloth.Find(x => x.Uid == uid);
            thisCloth.Obj.SetActive(true);
        }

        public void SetAngle(float angle)
        {
            // Only the y Euler angle is replaced; x and z keep the model's current tilt.
            var euler = _player.transform.eulerAngles;
            _player.transform.eulerAngles = new Vector3(euler.x, angle, euler.z);
        }

        private void Update()
        {
            if (!_isPause)
            {
                return;
            }
            
            // The first time Update runs while paused there is no snapshot yet, so the model is
            // rebuilt without comparing.
            if (_currentCloth != null && !CheckClothChanged())
            {
                return;
            }
            
            UpdateCloth();
        }

        private Item[] _currentCloth;

        public void UpdateCloth()
        {
            // The snapshot comes first because SetCloth reads it. InitCloth resets the model
            // before SetCloth so that body parts hidden by removed clothing reappear.
            CreateCurrentCloth();
            InitCloth();
            SetCloth();
        }

        private void CreateCurrentCloth()
        {
            var tmp = new Item[_equipment.Length];

            for (int i = 0; i < _equipment.Length; i++)
            {
                var currentThing = _equipment.Cells[i].Thing;
                tmp[i] = currentThing;

                // On the first call there is no earlier snapshot, so every equipped item fires
                // ".on". Later calls read the old snapshot by slot index and assume the equipment
                // length is unchanged.
                Changed(_currentCloth != null ? _currentCloth[i] : null, currentThing);
            }

            _currentCloth = tmp;
        }

        private void Changed(Item before, Item after)
        {
            // If the slot holds the same object, nothing fires. Otherwise the old item's ".off" is
            // sent before the new item's ".on", and a null side is skipped.
            if (before == after)
            {
                return;
            }

            ChangeFire(before, EffectsData.OFF);
            ChangeFire(after, EffectsData.ON);
        }

        private void ChangeFire(Item item, string on)
        {
            if (item == null)
            {
                return;
            }

            var uid = item.Uid.Uid + on;
            _characteristicChanged.Fire(uid);
        }

        /// <summary>
        /// Slots are compared by item Uid: a slot that emptied, filled or now holds an item with
        /// another Uid counts as changed.
        /// </summary>
        private bool CheckClothChanged()
        {
            for (int i = 0; i < _equipment.Length; i++)
            {
                if (_equipment.Cells[i].Thing == null && _currentCloth[i] != null)
                {
                    return true;
                }

                if (_equipment.Cells[i].Thing != null && _currentCloth[i] == null)
                {
                    return true;
                }

                if (_equipment.Cells[i].Thing != null && _currentCloth[i] != null)
                {
                    if (_equipment.Cells[i].Thing.Uid.Uid != _currentCloth[i].Uid.Uid)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void InitCloth()
        {
            foreach (var p in _bodyParts)
            {
                p.Obj.SetActive(true);
            }

            foreach (var c in _cloth)
            {
                c.Obj.SetActive(false);
            }
        }

        private void SetCloth()
        {
            foreach (var item in _currentCloth)
            {
                Put(item);
            }
        }

        private void Awake()
        {
            _pause.Listen(OnPause);
        }

        private void Start()
        {
            UpdateCloth();
        }

        private void OnDestroy()
        {
            _pause.Unlisten(OnPause);
        }

        /// <summary>
        /// The camera is looked up once and enabled only while paused.
        /// </summary>
        private void OnPause(bool state)
        {
            _isPause = state;
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }

            _camera.enabled = state;
        }
    }
}
