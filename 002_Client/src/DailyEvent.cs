/*
 * The daily event: a description at a URL (JSON: "id", "image" and an optional "url" for the
 * "more" button) whose image is shown to the player once a day, not at the first launch and not
 * during the tutorial. The day it was last shown is kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyEvent
{
	private const string LAST_SHOWN_DAY = "DAILY_EVENT_LAST_SHOWN_DAY";

	public class DailyEventData
	{
		public string Id;
		public string ImageUrl;
		public string MoreUrl;
	}

	public Action<DailyEventData, Texture> OnDailyEventShouldBeShown;

	private readonly string mUrl;
	private WWW mRequest;
	private string mLastShownDay;

	public DailyEvent(string url)
	{
		mUrl = url;
	}

	public void Init()
	{
		mLastShownDay = PlayerPrefs.GetString(LAST_SHOWN_DAY, string.Empty);
	}

	public void LoadDailyEventData()
	{
		if (!string.IsNullOrEmpty(mUrl))
			mRequest = new WWW(mUrl);
	}

	public IEnumerator CheckDailyEvent(bool isFirstLaunch, bool isTutorialActive)
	{
		if (mRequest == null || isFirstLaunch || isTutorialActive)
			yield break;
		yield return mRequest;
		if (!string.IsNullOrEmpty(mRequest.error))
		{
			Log.w("DailyEvent: {0} {1}", mUrl, mRequest.error);
			yield break;
		}
		var json = Facebook.MiniJSON.Json.Deserialize(mRequest.text) as Dictionary<string, object>;
		if (json == null || !json.ContainsKey("image"))
			yield break;
		var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
		if (today == mLastShownDay)
			yield break;

		var data = new DailyEventData
		{
			Id = json.ContainsKey("id") ? Convert.ToString(json["id"]) : string.Empty,
			ImageUrl = Convert.ToString(json["image"]),
			MoreUrl = json.ContainsKey("url") ? Convert.ToString(json["url"]) : string.Empty,
		};
		var image = new WWW(data.ImageUrl);
		yield return image;
		if (!string.IsNullOrEmpty(image.error))
		{
			Log.w("DailyEvent: {0} {1}", data.ImageUrl, image.error);
			yield break;
		}
		mLastShownDay = today;
		PlayerPrefs.SetString(LAST_SHOWN_DAY, today);
		if (OnDailyEventShouldBeShown != null)
			OnDailyEventShouldBeShown(data, image.texture);
	}
}
