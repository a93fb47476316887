using Survival.Views.PrimitiveView.Models;
using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Показать сообщение в игре
    /// </summary>
    public class ScreenMessage : Signal<ItemAdd, ScreenMessage>
    {
    }
}
