using Installers;

namespace Example
{
    /// <summary>
    /// The raft scene as its scene file would make it: the scene's objects and the assets and
    /// prefabs of GameInstaller's fields, one part of the game a file.
    /// </summary>
    public static partial class GameScene
    {
        public static void Build()
        {
            var installer = Scenes.NewScene<GameInstaller>();
            Construct(installer);
            Core(installer);
            Enemies(installer);
            Rest(installer);
            WorldMap(installer);
            Crafting(installer);
        }

        static partial void Construct(GameInstaller installer);
        static partial void Core(GameInstaller installer);
        static partial void Enemies(GameInstaller installer);
        static partial void Rest(GameInstaller installer);
        static partial void WorldMap(GameInstaller installer);
        static partial void Crafting(GameInstaller installer);
    }
}
