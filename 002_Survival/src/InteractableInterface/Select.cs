/*
 * Serializable pair of the path and component uid, copied from the component inside a
 * ComponentData.
 */
using System;
using InteractableInterface.Models;

namespace InteractableInterface
{
    [Serializable]
    public struct Select
    {
        public string Path;
	    public string ComponentUid;

        public Select(ComponentData data)
        {
            Path = data.IComponent.Path;
	        ComponentUid = data.IComponent.ComponentUid;
        }
    }
}
