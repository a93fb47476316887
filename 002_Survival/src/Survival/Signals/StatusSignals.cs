namespace Survival.Signals
{
    /// <summary>
    /// Signal for status messages
    /// </summary>
	public class StatusSignals
	{
		public readonly ShowStatus Show;
		public readonly HideStatus Hide;

		/// <summary>
		/// Bundles the show and hide status signals for injection as one dependency.
		/// </summary>
		public StatusSignals(
			ShowStatus show,
			HideStatus hide)
		{
			Show = show;
			Hide = hide;
		}
	}
}
