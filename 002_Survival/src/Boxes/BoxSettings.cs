/*
 * Asset holding box settings; Get returns the first setting with a matching Uid and throws
 * InvalidOperationException when none matches.
 */
using System.Linq;
using Survival.Models;
using UnityEngine;

namespace Boxes {
    [CreateAssetMenu(menuName = "Survival/BoxSettings", fileName = "BoxSettings")]
    public class BoxSettings : DownloadableScriptableObject {
        [SerializeField] private BoxSetting[] _settings;

        public BoxSetting Get(string uid) {
            return _settings.First(x => x.Uid == uid);
        }
    }
}
