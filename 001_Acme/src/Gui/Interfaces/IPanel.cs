using UnityEngine;

namespace Acme.Gui.Interfaces {
    /// <summary>
    /// A panel attached to a panel container's transform.
    /// </summary>
    public interface IPanel {
        string Uid { get; }
        void Attach(Transform parent);
        void Detach();
        void Listen();
        void Unlisten();
    }
}
