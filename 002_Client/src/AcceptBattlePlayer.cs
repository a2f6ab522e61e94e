/*
 * Tints one player's portrait and backing images to match an accept state. UpdatePlayerState is
 * the only entry point, and it sets both Image colors from the serialized pair that belongs to the
 * given state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AcceptBattlePlayer : MonoBehaviour
{
    public enum State
    {
        None = 0,
        Normal = 1,
        Accepted = 2,
        Discard = 3,
    }

    [SerializeField]
    private Image _portret;

    [SerializeField]
    private Image _back;

    /// <summary>
    /// Starts as State.None (the enum's zero value), so the first call with any other state always
    /// applies colors.
    /// </summary>
    private State _currentState;

    [Header("Colors")]
    [SerializeField]
    private Color _normalPortraitColor = Convert.ToUInt32("A3CAFF59", 16).ToUnityColor();

    [SerializeField]
    private Color _normalBackColor = Convert.ToUInt32("1B2D4CA6", 16).ToUnityColor();

    [SerializeField]
    private Color _acceptPortraitColor = Convert.ToUInt32("7ADF5AFF", 16).ToUnityColor();

    [SerializeField]
    private Color _acceptBackColor = Convert.ToUInt32("317E41A6", 16).ToUnityColor();

    [SerializeField]
    private Color _disablePortraitColor = Convert.ToUInt32("EA5B62FF", 16).ToUnityColor();

    [SerializeField]
    private Color _disableBackColor = Convert.ToUInt32("9C384BA6", 16).ToUnityColor();

    public void UpdatePlayerState(State state)
    {
        // Repeated calls with the current state return early and leave the colors unchanged.
        if (_currentState != state)
        {
            _currentState = state;

            // State.None has no case here, so switching to None records the state but keeps
            // whatever colors were last applied.
            switch (state)
            {
                case State.Normal:
                    _portret.color = _normalPortraitColor;
                    _back.color = _normalBackColor;
                    break;
                case State.Accepted:
                    _portret.color = _acceptPortraitColor;
                    _back.color = _acceptBackColor;
                    break;
                case State.Discard:
                    _portret.color = _disablePortraitColor;
                    _back.color = _disableBackColor;
                    break;
            }
        }
    }
}
