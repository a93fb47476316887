using Installers;

namespace Example
{
    /// <summary>
    /// The GameOver scene as its scene file would make it.
    /// </summary>
    public static class GameOverScene
    {
        public static void Build()
        {
            var installer = Scenes.NewScene<GameOverInstaller>();
        }
    }
}
