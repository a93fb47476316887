/*
 * Holds the two serialized slots the window's panels are parented into: the health panel goes
 * under _top and the map panel under _main.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapComplexView: AbstractWindowPrefab
    {
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _top;

        public void Attach(IPanel health, IPanel map)
        {
            health.Attach(_top);
            map.Attach(_main);
        }

        public override void Unlisten()
        {
        }
    }
}
