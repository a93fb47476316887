/*
 * Flattens cells and recipe ingredients into plain serializable records of item id, quantity and
 * durability, and groups those records in CellsData lists.
 */
using System;
using System.Collections.Generic;
using Things.Models;
using UnityEngine;

namespace Containers.Models
{
    [Serializable]
    public class CellData
    {
        public string U; //thingID
        public int Q; //count of items in the cell q
        public int D; //current durability

        /// <summary>
        /// Fills the fields only for a cell with a positive quantity; otherwise the record keeps
        /// the values it already had. It returns itself so that Create can chain the call.
        /// </summary>
        public CellData CopyFrom(Cell cell)
        {
            if (cell.Quantity > 0)
            {
                U = cell.Thing.Uid.Uid;
                Q = cell.Quantity;
                D = cell.Durability;
            }

            return this;
        }

        public static CellData Create(Cell cell)
        {
            return new CellData().CopyFrom(cell);
        }
        
        /// <summary>
        /// Leaves D at 0, unlike the CellsData ingredient constructor, which copies Durability;
        /// Cell.Set reads a durability of 0 as full durability.
        /// </summary>
        public static CellData Create(Ingredient ingredient)
        {
            return new CellData
            {
                U = ingredient.Thing.Uid,
                Q = ingredient.Amount
            };
        }
    }

    [Serializable]
    public class CellsData
    {
        public List<CellData> Cells = new List<CellData>();

        public CellsData()
        {
        }

        public CellsData(CellData[] data)
        {
            Cells.AddRange(data);
        }

        public CellsData(Ingredient[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                Cells.Add(new CellData
                          {
                              U = data[i].Thing.Uid,
                              Q = data[i].Amount,
                              D = data[i].Durability
                          });
            }
        }

        public void AddRange(CellData[] cells)
        {
            Cells.AddRange(cells);
        }
    }
}
