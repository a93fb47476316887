namespace Installers
{
    public partial class GameInstaller
    {
        private void EnemiesManagers()
        {
        }

        private void EnemiesWindows()
        {
        }

        private void EnemiesOthers()
        {
        }
    }
}
