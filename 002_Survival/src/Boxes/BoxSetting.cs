/*
 * Serializable pair of a uid and its integer costs.
 */
using System;

namespace Boxes
{
    [Serializable]
    public class BoxSetting
    {
        #region Fields

        public string Uid;
        public int[] Costs;

        #endregion
    }
}
