/*
 * Shows a daily event picture with a close button and an optional More button, and relays their
 * clicks to the OnClose and OnMore callbacks, passing OnMore the URL given to SetURL.
 */
using System;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

public class DailyEventView : View
{
    [SerializeField] private RawImage Image;
    [SerializeField] private UIButtonView CloseButton;
    [SerializeField] private UIButtonView MoreButton;

    public Action OnClose;
    public Action<string> OnMore;
    
    private string moreURL;

    public void SetImage(Texture image)
    {
        Image.texture = image;
    }

    public void SetURL(string url)
    {
        moreURL = url;
        // A null or empty URL hides the More button, so OnMore is only reachable with a non-empty
        // URL.
        MoreButton.gameObject.SetActive(!string.IsNullOrEmpty(moreURL));
    }

    public override void Show(int priority)
    {
        base.Show(priority);
        // Handlers are added in Show and removed in Hide, so the two calls must stay balanced to
        // avoid duplicate callbacks.
        CloseButton.Command.Clicked += onClose;
        MoreButton.Command.Clicked += onMore;
    }

    public override void Hide()
    {
        base.Hide();
        CloseButton.Command.Clicked -= onClose;
        MoreButton.Command.Clicked -= onMore;
    }

    private void onClose(View v)
    {
        if (OnClose != null)
        {
            OnClose();
        }
    }

    private void onMore(View v)
    {
        if (OnMore != null)
        {
            OnMore(moreURL);
        }
    }
}
