using System;
using Acme.Cloud.DataService.Interfaces;

namespace Acme.AbTest
{
    /// <summary>
    /// Puts the player into an A/B test group once, at random, and keeps it in the save data.
    /// A saved group that the game no longer knows leaves the player out of the test.
    /// </summary>
    public class AbTestManager
    {
        private const string GroupKey = "acme.AbTest.Group";

        public AbTestManager(IDataService dataService)
        {
            if (!dataService.Has(GroupKey))
            {
                var groups = Enum.GetValues(typeof(AbTestGroups));
                dataService.SetInt(GroupKey, UnityEngine.Random.Range(0, groups.Length));
                dataService.Save();
            }

            Group = (AbTestGroups) dataService.GetInt(GroupKey);
        }

        public AbTestGroups Group { get; private set; }

        public bool IsActive
        {
            get { return Enum.IsDefined(typeof(AbTestGroups), Group); }
        }

        /// <summary>
        /// The entry of the player's group, or the first (control) one outside the test or when
        /// there is no entry for the group.
        /// </summary>
        public T GetGroupData<T>(T[] data)
        {
            var index = (int) Group;
            return IsActive && index < data.Length ? data[index] : data[0];
        }
    }
}
