using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Map
{
    /// <summary>
    /// A location of the lobby map: a panel with a world position that can be switched on or off.
    /// </summary>
    public interface ILocation : IPanel
    {
        Vector3 GetPosition();
        void SetState(bool state);
    }
}
