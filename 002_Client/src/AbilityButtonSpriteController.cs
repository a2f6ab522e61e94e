/*
 * Shows one child image at a time for an ability button's visual state. Init maps each state to
 * its serialized image and hides all of them. SetSprite then hides the image shown before and
 * activates the one mapped to the new state. Init must run first, because SetSprite reads the map
 * that Init builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MobaUI;

public class AbilityButtonSpriteController : MonoBehaviour
{
    [SerializeField] private Image _normalSprite;
    [SerializeField] private Image _pressedSprite;
    [SerializeField] private Image _disabledSprite;
    [SerializeField] private Image _cooldownSprite;
    [SerializeField] private Image _canCancelSprite;
    [SerializeField] private Image _underStatusSprite;
    
    /// <summary>
    /// Only the six states added in Init are valid keys for SetSprite; any other value makes the
    /// dictionary indexer throw KeyNotFoundException.
    /// </summary>
    private Dictionary<AbilityButton.AbilityButtonStates, Image> _imagesMap;
    
    private Image _currentSprite;

    public void Init(AbilityButton.AbilityButtonStates state)
    {
        _imagesMap = new Dictionary<AbilityButton.AbilityButtonStates, Image>()
        {
            {AbilityButton.AbilityButtonStates.Idle, _normalSprite},
            {AbilityButton.AbilityButtonStates.Pressed, _pressedSprite},
            {AbilityButton.AbilityButtonStates.Disable, _disabledSprite},
            {AbilityButton.AbilityButtonStates.CoolDown, _cooldownSprite},
            {AbilityButton.AbilityButtonStates.CanCancel, _canCancelSprite},
            {AbilityButton.AbilityButtonStates.UnderStatus, _underStatusSprite},
        };

        foreach (var pair in _imagesMap)
        {
            if (pair.Value != null)
            {
                pair.Value.gameObject.SetActive(false);
            }
        }

        SetSprite(state);
    }
    
    public void SetSprite(AbilityButton.AbilityButtonStates state)
    {
        if (_currentSprite != null)
        {
            _currentSprite.gameObject.SetActive(false);
        }
        
        // An unassigned image maps to null, so that state shows no image and the next call has
        // nothing to hide.
        _currentSprite = _imagesMap[state];
        if (_currentSprite != null)
        {
            _currentSprite.gameObject.SetActive(true);
        }
    }
}
