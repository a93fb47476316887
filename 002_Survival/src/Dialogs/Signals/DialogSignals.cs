/*
 * Holds the start signal, whose string argument is the Event of the dialog to open.
 */
using Zenject;

namespace Dialogs.Signals
{
    public class DialogSignals
    {
        public DialogSignals(StartDialog start)
        {
            Start = start;
        }

        public StartDialog Start;
        
        public class StartDialog : Signal<string,StartDialog>{}
    }
}
