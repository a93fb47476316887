/*
 * Builds the map window from two panels, picked out of the injected list by Uid ("MapPanel" and
 * "Health"), and attaches them into the view's slots when listening. Showing opens the map panel
 * and fires the Map screen state before the base show. Hiding clears the static PulseUid, which
 * MapIslandGenerator writes when a quest step targets an island and reads back in SetPulse().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Windows;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapComplexManager : AbstractWindowManager
    {
        private readonly MapComplexView _view;
        private readonly ScreenStateChange       _screenStateChange;
        private readonly IPanel                  _mapPanel;
        private readonly IPanel                  _health;

        public static string PulseUid;
        
        public MapComplexManager(MapComplexView view, 
            ScreenStateChange screenStateChange,
            List<IPanel> panels):base(view)
        {
            _view     = view;
            _screenStateChange = screenStateChange;
            // First throws if no panel in the list has this Uid, so both panels must be supplied.
            _mapPanel = panels.First(x => x.Uid == "MapPanel");
            _health = panels.First(x => x.Uid == "Health");
        }

        public override void Listen()
        {
            _view.Attach(_health,_mapPanel);
        }

        public override void Show()
        {
            ((MapPanelManager)_mapPanel).Show();
            _screenStateChange.Fire(ScreenState.Map);
            
            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            PulseUid = string.Empty;
            base.Hide(onComplete);
        }
    }
}
