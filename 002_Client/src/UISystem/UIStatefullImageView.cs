/*
 * An image that shows one of its states (a star lit or not, ...): each state a sprite, chosen by
 * its index (SetState); a state beyond the sprites given keeps the sprite and only the index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    public class UIStatefullImageView : View
    {
        [SerializeField]
        Image _image;

        [SerializeField]
        Sprite[] _states;

        public int State { get; private set; }

        public void SetState(int state)
        {
            State = state;
            if (_states != null && state >= 0 && state < _states.Length && _image != null)
                _image.sprite = _states[state];
        }
    }
}
