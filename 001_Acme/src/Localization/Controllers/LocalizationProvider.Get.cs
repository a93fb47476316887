namespace Acme.Localization.Controllers
{
    public partial class LocalizationProvider
    {
        /// <summary>
        /// Looks up one "domain:key" name, the form LocalizationCache splits.
        /// </summary>
        public string Get(string domainKey)
        {
            return this._data.Find(domainKey).Get(this._language.CurrentLanguage);
        }
    }
}
