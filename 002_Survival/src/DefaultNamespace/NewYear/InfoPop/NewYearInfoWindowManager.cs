/*
 * Popup controller for the New Year info window. Open stores which info page to show, and Show
 * opens the view with that page. Both view callbacks close the window by firing the back signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Zenject;

namespace DefaultNamespace.NewYear.InfoPop {
	public class NewYearInfoWindowManager : AbstractWindowManager, IPopUp, IOpen<int> {
		private readonly NewYearInfoWindowView _view;
		private readonly OnBack _onBack;
		private int _index;
        
		public NewYearInfoWindowManager(NewYearInfoWindowView view, OnBack onBack) : base(view) {
			_view = view;
			_onBack = onBack;
		}

		public override void Show() {
			base.Show();
			_view.SetInfo(_index);
		}

		public override void Listen() {
			_view.Listen(OnClose, OnClose);
		}

		private void OnClose() {
			_onBack.Fire();
		}
		
		/// <summary>
		/// This only stores the index. It takes effect at the next Show, so it must be called
		/// before Show.
		/// </summary>
		public void Open(int value) {
			_index = value;
		}
	}
}
