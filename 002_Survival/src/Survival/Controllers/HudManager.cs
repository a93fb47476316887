using System;
using System.Collections.Generic;
using Acme.Gui;
using Acme.Gui.Interfaces;
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Controllers
{
    /// <summary>
    /// The HUD: attaches every IHud panel of the scene to the HUD's panel area, then listens to
    /// them and to the status alerts; on the way out it stops listening and detaches them.
    /// </summary>
    public class HudManager : IInitializable, IDisposable
    {
        private readonly List<IHud> _panels;
        private readonly HudPanelView _view;
        private readonly StatusManager _status;

        public HudManager(List<IHud> panels, HudPanelView view, StatusManager status)
        {
            _panels = panels;
            _view = view;
            _status = status;
        }

        public void Initialize()
        {
            _panels.ForEach(p => p.Attach(_view.transform));
            _panels.ForEach(p => p.Listen());
            _status.Listen();
        }

        public void Dispose()
        {
            _status.Unlisten();
            _panels.ForEach(p => p.Unlisten());
            _panels.ForEach(p => p.Detach());
        }
    }
}
