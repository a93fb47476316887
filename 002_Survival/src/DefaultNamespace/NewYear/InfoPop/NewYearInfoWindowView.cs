/*
 * Info popup view that shows one page from parallel header, image and description arrays and moves
 * itself to the front when shown.
 */
using System;
using Survival.Views.UIView;
using UnityEngine;

namespace DefaultNamespace.NewYear.InfoPop {
	public class NewYearInfoWindowView : UIPopupWindow1Button {
		
		[SerializeField] private GameObject[] _headers;
		[SerializeField] private GameObject[] _images;
		[SerializeField] private GameObject[] _decriptions;

		public override void Show(Action listen) {
			base.Show(listen);
            
			ToControl();
		}

		protected override void ToControl() {
			// As the last sibling it is drawn after the others, so the popup renders on top.
			transform.SetAsLastSibling();
		}

		public void SetInfo(int index) {
			for (int i = 0; i < _headers.Length; i++) {
				// The index is one-based: 1 activates element 0 and hides the rest, and 0 hides
				// every page. The image and description arrays need at least as many entries as
				// the headers array.
				_headers[i].SetActive(i+1 == index);
				_images[i].SetActive(i+1 == index);
				_decriptions[i].SetActive(i+1 == index);
			}	
		}	
	}
}
