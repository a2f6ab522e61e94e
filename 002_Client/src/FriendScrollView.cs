/*
 * Dynamic scroll view whose Setup hides the base method and only forwards both arguments to it.
 */
using UnityEngine;
using UISystem;

public class FriendScrollView : UIDynamicScrollView {
	#region Override
	public new void Setup(IScrollViewDelegate scrollViewDelegate, IScrollViewDataSource scrollViewDataSource) {
		base.Setup(scrollViewDelegate, scrollViewDataSource);
	}
	#endregion
}
