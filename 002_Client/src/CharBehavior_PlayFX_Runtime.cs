using System.Collections;
using Shared.Constants;
using UnityEngine;
using Visual;

/// <summary>
/// Plays one effect at an anchor of a character: Init names the character, the anchor, the effect
/// prefab, how long a copy lives and the delay before it shows; Play shows a copy at the anchor
/// (following it) after the delay; Stop removes it at once.
/// </summary>
public class CharBehavior_PlayFX_Runtime : MonoBehaviour
{
    private GameObject _owner;
    private AnchorType _anchorType;
    private GameObject _fxPrefab;
    private float _lifetime;
    private float _startDelay;
    private GameObject _fx;

    public void Init(GameObject owner, AnchorType anchorType, GameObject fxPrefab, float lifetime, float startDelay)
    {
        _owner = owner;
        _anchorType = anchorType;
        _fxPrefab = fxPrefab;
        _lifetime = lifetime;
        _startDelay = startDelay;
    }

    public void Play()
    {
        Stop();
        if (_fxPrefab != null && isActiveAndEnabled)
        {
            StartCoroutine(Spawn());
        }
    }

    public void Stop()
    {
        StopAllCoroutines();
        if (_fx != null)
        {
            Client.GameObjectsPool.SafeDespawn(_fx);
            _fx = null;
        }
    }

    private IEnumerator Spawn()
    {
        if (_startDelay > 0f)
        {
            yield return new WaitForSeconds(_startDelay);
        }
        var owner = _owner != null ? _owner : gameObject;
        var anchors = owner.GetComponent<AnchorsManager>();
        var anchor = anchors != null ? anchors.GetAnchor(_anchorType) : null;
        _fx = Instantiate(_fxPrefab, anchor != null ? anchor : owner.transform, false);
        _fx.AddComponent<AutoDestroy>().Init(_lifetime);
    }
}
