using Acme.Gui.Interfaces;

namespace Survival.Map
{
    /// <summary>
    /// The lobby map panel: its location markers can be hidden and a location focused by uid.
    /// </summary>
    public interface IMap : IPanel
    {
        void ShowMarkers(bool state);
        void Focus(string uid);
    }
}
