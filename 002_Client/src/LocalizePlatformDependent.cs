/*
 * Sets a TextMeshPro label to a localized string chosen by platform.
 */
using I2.Loc;
using UnityEngine;

public class LocalizePlatformDependent : MonoBehaviour
{
    public string iOSLocalizeKey, androidLocalizeKey;
    public TMPro.TextMeshProUGUI label;

    /// <summary>
    /// Uses the Android key on Android and the iOS key on every other platform. Nothing happens
    /// when both keys are empty or no label is assigned.
    /// </summary>
    void Awake()
    {
        if (string.IsNullOrEmpty(iOSLocalizeKey) && string.IsNullOrEmpty(androidLocalizeKey))
            return;

        if (label == null)
            return;

        var localizeKey = iOSLocalizeKey;
        if (Application.platform == RuntimePlatform.Android)
            localizeKey = androidLocalizeKey;


        label.text = ScriptLocalization.Get(localizeKey);
    }

    /// <summary>
    /// Editor context-menu actions preview each platform's text on the label without switching
    /// platforms.
    /// </summary>
    [ContextMenu("Check iOS")]
    void CheckIOS()
    {
        if (string.IsNullOrEmpty(iOSLocalizeKey))
            return;
        if (label == null)
            return;


        var localizeKey = iOSLocalizeKey;
        label.text = ScriptLocalization.Get(localizeKey);
    }

    [ContextMenu("Check android")]
    void CheckAndroid()
    {
        if (string.IsNullOrEmpty(androidLocalizeKey))
            return;
        if (label == null)
            return;


        var localizeKey = androidLocalizeKey;
        label.text = ScriptLocalization.Get(localizeKey);
    }

}
