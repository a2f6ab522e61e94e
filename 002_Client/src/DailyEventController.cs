/*
 * The daily event's window (DailyEventView): the event's image, its close button and, when the
 * event has a page, the "more" button, which opens the page and closes the window.
 */
using UISystem;
using UnityEngine;

public class DailyEventController : BaseWindowController
{
	private readonly DailyEvent.DailyEventData mData;
	private readonly Texture mImage;

	public DailyEventController(DailyEvent.DailyEventData data, Texture image)
		: base(null, UISystem.Constants.WindowType.DailyEvent)
	{
		mData = data;
		mImage = image;
	}

	private DailyEventView LocalView
	{
		get { return View as DailyEventView; }
	}

	public override void OnWindowWillShow()
	{
		base.OnWindowWillShow();
		LocalView.SetImage(mImage);
		LocalView.SetURL(mData.MoreUrl);
		LocalView.OnClose = Close;
		LocalView.OnMore = OpenMore;
	}

	public override void OnWindowWillHide()
	{
		LocalView.OnClose = null;
		LocalView.OnMore = null;
		base.OnWindowWillHide();
	}

	private void OpenMore(string url)
	{
		Application.OpenURL(url);
		Close();
	}

	private void Close()
	{
		WindowsPool.Instance.HideWindow(this);
	}
}
