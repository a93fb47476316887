/*
 * Wears equipment whenever damage is reported: the constructor subscribes OnDamage to the damage
 * source, and LateDispose removes the subscription. Outside sandbox mode, each damage event other
 * than hunger or thirst takes one durability point from one equipment cell. That cell is picked at
 * random among the cells with durability left.
 */
using System.Collections.Generic;
using Containers;
using Containers.Models;
using Save;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DamageSystem
{
    public class ArmorDamage : ILateDisposable
    {
        private readonly Damage _damage;

        private IStorage _equipment;

        public ArmorDamage(Damage damage, [Inject(Id = "equipment")] IStorage equipment)
        {
            _damage = damage;
            _equipment = equipment;
            _damage.Listen(OnDamage);
        }

        public void LateDispose()
        {
            _damage.Unlisten(OnDamage);
        }

        private void OnDamage(string eventText, int damage)
        {
            if (SaveGameManager.SandboxEnabled)
            {
                return;
            }
            
            if (eventText.Equals("Hunger") || eventText.Equals("Thirst"))
            {
                return;
            }
            
            List<Cell> list = new List<Cell>();
            foreach (var cell in _equipment.Cells)
            {
                if (cell != null && cell.Durability > 0)
                {
                    list.Add(cell);
                }
            }

            if (list.Count == 0)
            {
                return;
            }

            // Random.Range with int bounds excludes the upper bound, so every index in the list
            // has an equal chance.
            var num = Random.Range(0, list.Count);
            var num2 = 1;
            list[num].UseItem(num2);
        }
    }
}
