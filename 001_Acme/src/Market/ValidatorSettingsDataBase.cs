/*
 * Holds the validation server URL and the bundle identifier sent with validation requests; both
 * are set on an editor asset and exposed read-only.
 */
using UnityEngine;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/Validator Settings Data Base", fileName = "ValidatorSettingsDataBase")]
    public class ValidatorSettingsDataBase : ScriptableObject
    {
        [SerializeField]   string _appleId;
        [SerializeField]   string _serverValidationUrl;

        public string ServerValidationUrl => _serverValidationUrl;
        public string AppleId => _appleId;
    }
}
