// Stands in for the bezier path editor component (Other.SmallGames.PathGame.PathCreator).
using Helpers.Bezier;
using UnityEngine;

namespace Other.SmallGames.PathGame
{
    public abstract class PathCreator : MonoBehaviour
    {
        [SerializeField] private Path _path;

        /// <summary>The edited path; a new one around the object when none is set.</summary>
        public Path Path
        {
            get
            {
                if (_path == null)
                {
                    _path = new Path(transform.position);
                }

                return _path;
            }
        }

        /// <summary>Draws along the path; subclasses decide what.</summary>
        public abstract void Paint();

        /// <summary>Removes what Paint drew.</summary>
        public abstract void Clear();
    }
}
