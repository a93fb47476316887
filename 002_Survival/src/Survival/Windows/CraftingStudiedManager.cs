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
    /// The crafting window of the recipes the player studied, opened on a station's recipes
    /// (the ICrafting panel named after CraftOpenValue.Station) with one recipe chosen.
    /// </summary>
    public class CraftingStudiedManager : AbstractWindowManager, IOpen<CraftingStudiedManager.CraftOpenValue>
    {
        public class CraftOpenValue
        {
            public readonly string Station;
            public readonly string Recipe;

            public CraftOpenValue(string station, string recipe)
            {
                Station = station;
                Recipe = recipe;
            }
        }

        private readonly UICraftingView _view;
        private readonly List<ICrafting> _panels;
        private readonly HealthManager _health;
        private readonly OnBack _onBack;
        private ICrafting _attached;
        private CraftOpenValue _value;

        public CraftingStudiedManager(UICraftingView view, List<ICrafting> panels, HealthManager health, OnBack onBack) : base(view)
        {
            _view = view;
            _panels = panels;
            _health = health;
            _onBack = onBack;
        }

        public void Open(CraftOpenValue value)
        {
            _value = value;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire);
            _view.AttachTop(_health);

            _attached = _value == null ? null : _panels.FirstOrDefault(p => p.Uid == _value.Station);
            if (_attached != null)
            {
                _view.AttachRecipes(_attached);
                _attached.Listen();
            }
        }

        public override void Unlisten()
        {
            if (_attached != null)
            {
                _attached.Unlisten();
                _attached.Detach();
                _attached = null;
            }

            _health.Detach();
            base.Unlisten();
        }
    }
}
