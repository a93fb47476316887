namespace Installers
{
    public partial class GameInstaller
    {
        private void CoreManagers()
        {
        }

        private void CoreWindows()
        {
        }

        private void CoreOthers()
        {
        }
    }
}
