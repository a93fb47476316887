namespace Dublons.Signals
{
    /// <summary>
    /// Bundles the dublon signals for injection as one dependency.
    /// </summary>
    public class DublonSignals
    {
        public readonly DublonSubtract DublonSubtract;

        public DublonSignals(DublonSubtract dublonSubtract)
        {
            DublonSubtract = dublonSubtract;
        }
    }
}
