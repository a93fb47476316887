namespace Installers
{
    public partial class GameInstaller
    {
        private void RestManagers()
        {
        }

        private void RestWindows()
        {
        }

        private void RestOthers()
        {
        }
    }
}
