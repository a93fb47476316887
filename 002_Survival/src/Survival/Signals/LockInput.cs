using Zenject;

namespace Survival.Signals
{
	/// <summary>
	/// Блокирует ввод с клавиатуры
	/// </summary>
	public class LockInput : Signal<float,LockInput>
	{
	}
}
