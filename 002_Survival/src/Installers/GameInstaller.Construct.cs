namespace Installers
{
    public partial class GameInstaller
    {
        private void ConstructManagers()
        {
        }

        private void ConstructWindows()
        {
        }

        private void ConstructOthers()
        {
        }
    }
}
