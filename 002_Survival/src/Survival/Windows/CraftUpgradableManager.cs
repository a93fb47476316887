/*
 * Window manager that, on Listen, finds panels by uid in the injected list and attaches up to two
 * of them: the recipes panel and an info panel chosen by the station value stored at Open. Each
 * attached panel is recorded so that Unlisten can unlisten and detach exactly those panels and
 * then clear the record for the next opening. The health manager is attached on top at Listen and
 * detached at Unlisten.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views;
using Survival.Windows.Panels;

namespace Survival.Windows
{
    /// <summary>
    /// The crafting window of an upgradable station: its recipes ("StationUpgradable") in the
    /// recipes slot, and in the info slot the station's production panel or, opened with
    /// "UprgadeStation", the station upgrade panel.
    /// </summary>
    public class CraftUpgradableManager : AbstractWindowManager, IOpen<CraftUpgradableManager.Data>
    {
        public class Data
        {
            public string StationUid;
        }

        private const string RecipesUid = "StationUpgradable";
        private const string StationUid = "StationUpgradableInfo";
        private const string UpgradeUid = "UprgadeStation";

        private readonly UICraftUpgradableView _view;
        private readonly List<ICrafting> _panels;
        private readonly HealthManager _health;
        private readonly OnBack _onBack;
        private readonly List<ICrafting> _attached = new List<ICrafting>();
        /// <summary>
        /// Keeps its value until Open sets it again.
        /// </summary>
        private string _station;

        public CraftUpgradableManager(UICraftUpgradableView view, List<ICrafting> panels, HealthManager health, OnBack onBack) : base(view)
        {
            _view = view;
            _panels = panels;
            _health = health;
            _onBack = onBack;
        }

        public void Open(Data value)
        {
            _station = value.StationUid;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire);
            _view.AttachTop(_health);

            var recipes = _panels.FirstOrDefault(p => p.Uid == RecipesUid);
            if (recipes != null)
            {
                _view.AttachRecipes(recipes);
                _attached.Add(recipes);
            }

            // Only the exact value "UprgadeStation" picks the upgrade panel; any other station
            // uid, or none, picks the station info panel.
            var info = _panels.FirstOrDefault(p => p.Uid == (_station == UpgradeUid ? UpgradeUid : StationUid));
            if (info != null)
            {
                _view.AttachInfo(info);
                _attached.Add(info);
            }

            // Panels start listening only after both are attached; a panel missing from the list
            // is skipped.
            _attached.ForEach(p => p.Listen());
        }

        public override void Unlisten()
        {
            foreach (var panel in _attached)
            {
                panel.Unlisten();
                panel.Detach();
            }

            // Cleared so that a later Unlisten does not unlisten and detach these panels a second
            // time.
            _attached.Clear();
            _health.Detach();
            base.Unlisten();
        }
    }
}
