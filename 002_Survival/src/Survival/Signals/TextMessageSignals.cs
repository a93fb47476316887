namespace Survival.Signals
{
	/// <summary>
	/// Signals for additional information messages in notification bar
	/// </summary>
	public class TextMessageSignals
	{
		/// <summary>
		///  Dispatch this signal to show an information message
		/// </summary>
		public readonly ShowMessage Show;

		/// <summary>
		///  Dispatch this signal to hide the information message that is currently displayed
		/// </summary>
		public readonly HideMessage Hide;

		/// <summary>
		/// Signal that carries a float for timed hiding.
		/// </summary>
		public readonly TimeHideMessage TimeHide;

		/// <summary>
		/// Bundles the three message signals so consumers inject one object.
		/// </summary>
		public TextMessageSignals(
			ShowMessage show,
			HideMessage hide,
			TimeHideMessage timeHide)
		{
			Show = show;
			Hide = hide;
			TimeHide = timeHide;
		}
	}
}
