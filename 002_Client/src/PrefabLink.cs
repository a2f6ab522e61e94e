/*
 * Keeps one instance of a prefab as the sole child of this object, in the editor and in play mode.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class PrefabLink<T> : MonoBehaviour where T : MonoBehaviour
{
    [SerializeField]
    T Prefab;

    GameObject _instanceGO = null;

    T _instance = null;

    T _instanceOriginalPrefab = null;

    /// <summary>
    /// Creates the instance on first access; returns null while Prefab is unset.
    /// </summary>
    public T Instance
    {
        get
        {
            CreateInstance();
            return _instance;
        }
    }

    /// <summary>
    /// Unity's == reports destroyed objects as null, so a destroyed instance is rebuilt on the next
    /// access. All existing children are removed first. A RectTransform is stretched to fill its
    /// parent; any other transform is reset to local zero.
    /// </summary>
    void CreateInstance()
    {
        if (_instanceGO == null && Prefab != null)
        {
            ClearChildren();

            _instanceGO = GameObject.Instantiate(Prefab.gameObject, transform, false);

            var rectTransform = _instanceGO.transform as RectTransform;
            if (rectTransform != null)
            {
                rectTransform.pivot = new Vector2(.5f, .5f);
                rectTransform.anchorMin = new Vector2(0f, 0f);
                rectTransform.anchorMax = new Vector2(1f, 1f);
                rectTransform.anchoredPosition = transform.position;

                rectTransform.offsetMax = Vector2.zero;
                rectTransform.offsetMin = Vector2.zero;
            }
            else
            {
                _instanceGO.transform.localPosition = Vector3.zero;
                _instanceGO.transform.localRotation = Quaternion.identity;
            }


            // These flags keep the instance out of saved scenes and builds and make it uneditable
            // in the inspector.
            _instanceGO.hideFlags = HideFlags.DontSave | HideFlags.NotEditable | HideFlags.DontSaveInBuild;
            _instance = _instanceGO.GetComponent<T>();
            _instanceOriginalPrefab = Prefab;
        }
    }

    [EditorMiniButton]
    protected void DestroyInstance()
    {
        if (_instanceGO != null)
        {
            _instanceOriginalPrefab = null;
            DestroyImmediate(_instanceGO);
            _instanceGO = null;
        }
    }

    void ClearChildren()
    {
        // DestroyImmediate detaches the child at once, so index 0 always points at the next
        // remaining child.
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    void OnEnable()
    {
        CreateInstance();
    }
}
