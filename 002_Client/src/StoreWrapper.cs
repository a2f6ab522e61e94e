/*
 * Builds App Store and Google Play page URLs once from the two app IDs, then opens whichever page
 * matches the running platform. Editor platforms open the App Store page.
 */
using System;
using UnityEngine;

internal class StoreWrapper
{
	private string _appStoreAppID;
	private string _googleStoreAppID;

	private string _appStorePage;
	private string _googleStorePage;

	public StoreWrapper(string appStoreAppID, string googleStoreAppID)
	{
		_appStoreAppID = appStoreAppID;
		_googleStoreAppID = googleStoreAppID;

		// Each ID is appended as-is, so the ID must already be in the form that store expects.
		_appStorePage = "https://itunes.apple.com/app/id" + _appStoreAppID;
		_googleStorePage = "https://play.google.com/store/apps/details?id=" + _googleStoreAppID;

	}

	public void OpenStorePage()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				Application.OpenURL(_googleStorePage);
				break;
			case RuntimePlatform.IPhonePlayer:
				Application.OpenURL(_appStorePage);
				break;
			case RuntimePlatform.WindowsEditor :
			case RuntimePlatform.OSXEditor :
				Application.OpenURL(_appStorePage);
				break;
			// Any platform not listed above, such as a standalone player, throws instead of
			// opening a page.
			default:
				throw new Exception("Cant open store for platform " + Application.platform.ToString());
		}
	}
}
