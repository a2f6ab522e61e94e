/*
 * Waits, then spawns one visual effect at an anchor of the object it sits on. Init stores the
 * placement settings and starts SpawnEffect. After the delay the prefab is instantiated at the
 * anchor's position plus an offset and pulled toward the main camera. It is rotated by the
 * anchor's angles plus the set rotation, optionally parented to the anchor, and given an
 * AutoDestroy timer. This component then removes itself.
 */
using System.Collections;
using Client.Utils;
using Shared.Constants;
using UnityEngine;
using Visual;

public class AnimationFXMonoBehavior : MonoBehaviour
{
    private GameObject _prefab;
    private AnchorType _anchorType;
    private Vector3 _fxPosition;
    private Vector3 _fxRotation;
    private Vector3 _fxScale;
    private float _offsetToCamera;
    private bool _applyParent;
    private Camera _camera;
    private float _autoDestroyTime = 1;


    public void Init(GameObject prefab, AnchorType anchorType, float startTime, float autoDestroyTime, Vector3 fxPosition, Vector3 fxRotation, Vector3 fxScale, float offsetToCamera, bool applyParent)
    {
        _prefab = prefab;
        _anchorType = anchorType;
        _autoDestroyTime = autoDestroyTime;
        _fxPosition = fxPosition;
        _fxRotation = fxRotation;
        _fxScale = fxScale;
        _offsetToCamera = offsetToCamera;
        _applyParent = applyParent;

        StartCoroutine("SpawnEffect", startTime);
        // Set after the coroutine starts, but the coroutine stops at its first wait before it
        // touches the camera, so the reference is ready in time.
        _camera = Camera.main;
    }

    public IEnumerator SpawnEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (_prefab != null)
        {
            var anchorManager = gameObject.GetComponent<AnchorsManager>();
            var anchor = anchorManager.GetAnchor(_anchorType);
            var fx = Instantiate(_prefab);

            fx.transform.localPosition = _fxPosition + anchor.transform.position;

            var direction = (_camera.transform.position - fx.transform.position).normalized;
            // Moves the effect offsetToCamera units along the line to the camera: 0.5 brings it
            // half a unit closer whatever the distance.
            var offset = direction * _offsetToCamera;
            fx.transform.position += offset;
            fx.transform.localRotation = Quaternion.Euler(_fxRotation.x + anchor.transform.rotation.eulerAngles.x,
                _fxRotation.y + anchor.transform.rotation.eulerAngles.y,
                _fxRotation.z + anchor.transform.rotation.eulerAngles.z);

            fx.transform.localScale = _fxScale;
            if (_applyParent)
            {
                fx.transform.parent = anchor.transform;
            }
            
            fx.AddComponent<AutoDestroy>().Init(_autoDestroyTime);
            Destroy(this);
        }
    }
}
