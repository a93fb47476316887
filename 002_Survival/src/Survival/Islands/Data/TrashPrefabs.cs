/*
 * Asset naming trash and grass prefabs stored under a root folder, each group in its own
 * subfolder. Get loads a trash prefab by uid, and GetRandomGrass loads a random grass prefab, both
 * through ResourceManager.ResourceLoader. DisposeAll unloads every listed file using the same
 * "root/group/file" path format.
 */
using System.Linq;
using ModestTree;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Settings/IslandTrash",fileName = "IslandTrash")]
    public class TrashPrefabs : ScriptableObject
    {
        [SerializeField]
        private string _folder;

        [Space(20f)]
        [SerializeField]
        private Group _trash;

        [Space(20f)]
        [SerializeField]
        private Group _grass;

        /// <summary>
        /// When no trash element equals uid, or the lookup throws, the first trash element is
        /// loaded instead and an error is logged, so a bad uid still returns a prefab as long as
        /// the group is not empty.
        /// </summary>
        public GameObject Get(string uid)
        {
            string filename;
            try
            {
                filename = _trash.Elements
                    .FirstOrDefault(t => t == uid);
                if (filename.IsEmpty())
                {
                    filename = _trash.Elements.First();
                    Debug.LogErrorFormat( "[{0}] can't find trash with uid = '{1}'",GetType(), uid );
                }
            }
            catch (System.Exception e)
            {
                D.Plain("Добавьте префаб элемента острова " + uid + " в файл Settings/IslandTrash");
                Debug.LogError(e.Message);
                filename = _trash.Elements.First();
            }
            return ResourceManager.ResourceLoader.Get<GameObject>(GetPath(_trash.Folder, filename));
        }

        public GameObject GetRandomGrass()
        {
            // Integer Random.Range excludes its upper bound, so any element from 0 to Length - 1
            // can be chosen.
            var index = Random.Range(0, _grass.Elements.Length);
            var filename = _grass.Elements[index];
            return ResourceManager.ResourceLoader.Get<GameObject>(GetPath(_grass.Folder, filename));
        }

        public void DisposeAll()
        {
            Dispose(_grass);
            Dispose(_trash);
        }

        private void Dispose(Group group)
        {
            foreach(var file in group.Elements)
            {
                ResourceManager.ResourceLoader.Unload(GetPath(group.Folder, file));
            }
        }

        /// <summary>
        /// With _folder "Env", folder "Trash" and file "rock", the result is "Env/Trash/rock".
        /// </summary>
        private string GetPath(string folder, string file)
        {
            return string.Format("{0}/{1}/{2}", _folder, folder, file);
        }

        [System.Serializable]
        private class Group
        {
            public string Folder;
            public string[] Elements;
        }
        
        [System.Serializable]
        private class UITrash
        {
            public string Uid;
            public GameObject Prefab;
        }
    }
}
