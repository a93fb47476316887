namespace Installers
{
    public partial class GameInstaller
    {
        private void WorldMapManagers()
        {
        }

        private void WorldMapWindows()
        {
        }

        private void WorldMapOthers()
        {
        }
    }
}
