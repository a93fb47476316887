namespace Advertising.Interfaces
{
    /// <summary>
    /// Native (in-layout) ads served as JSON, one current ad at a time.
    /// </summary>
    public interface INativeProvider
    {
        void LoadMore();
        int Total();
        string GetCurrentJSON();
        int GetCurrentIndex();
        void SendClick(int index);
        void SendImpression(int index);
        void Clean();
        bool IsPackageExists(string package);
    }
}
