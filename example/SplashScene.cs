using Installers;

namespace Example
{
    /// <summary>
    /// The Splash scene as its scene file would make it.
    /// </summary>
    public static class SplashScene
    {
        public static void Build()
        {
            var installer = Scenes.NewScene<SplashInstaller>();
        }
    }
}
