using Installers;

namespace Example
{
    /// <summary>
    /// The Map scene as its scene file would make it.
    /// </summary>
    public static class MapScene
    {
        public static void Build()
        {
            var installer = Scenes.NewScene<MapInstaller>();
        }
    }
}
