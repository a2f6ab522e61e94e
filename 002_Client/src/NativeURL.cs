/*
 * Opens a link, preferring an app URI scheme and falling back to a web URL.
 */
using System;
using UnityEngine;
public sealed class NativeURL
{
	/// <summary>
	/// Without a scheme, the web URL is opened if one is given. With a scheme, only Android acts;
	/// other platforms do nothing.
	/// </summary>
	public static void Open(string scheme, string web)
	{
		if (String.IsNullOrEmpty(scheme))
		{
			if (!string.IsNullOrEmpty(web))
			{
				Application.OpenURL(web);
			}
			return;
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidOpenURL(scheme, web);
		}
	}
	/// <summary>
	/// Starts an ACTION_VIEW intent for the parsed scheme URI from the current Unity activity. Any
	/// exception, such as no app handling the URI, falls back to opening the web URL. The finally
	/// block disposes every Java handle created so far, on success or failure.
	/// </summary>
	public static void AndroidOpenURL(string scheme, string web)
	{
		AndroidJavaClass intent = null;
		AndroidJavaObject intentObject = null;
		AndroidJavaClass uri = null;
		AndroidJavaObject uriObject = null;
		AndroidJavaClass unity = null;
		AndroidJavaObject currentActivity = null;
		try
		{
			intent = new AndroidJavaClass("android.content.Intent");
			intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intent.GetStatic<string>("ACTION_VIEW"));
			uri = new AndroidJavaClass("android.net.Uri");
			uriObject = uri.CallStatic<AndroidJavaObject>("parse", scheme);
			intentObject.Call<AndroidJavaObject>("setData", uriObject);
			unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intentObject);
			return;
		}
		catch
		{
			Application.OpenURL(web);
			return;
		}
		finally
		{
			if (intent != null)
				intent.Dispose();
			if (intentObject != null)
				intentObject.Dispose();
			if (uri != null)
				uri.Dispose();
			if (uriObject != null)
				uriObject.Dispose();
			if (unity != null)
				unity.Dispose();
			if (currentActivity != null)
				currentActivity.Dispose();
		}
	}
}
