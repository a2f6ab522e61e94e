/*
 * A button of a view: a View on an object with a Button. A click of the Button (its onClick)
 * runs OnClicked, which raises Command.Clicked with this view; pointer down and up run OnPressed
 * and OnReturnToNormalFromPressed. Enable is the Button's interactable. Colours tint the graphics
 * in _tintedGraphics (the Button's own graphic when none are listed): their colours when first
 * tinted are the start (normal) colours, and the selected, pressed and locked colours replace
 * them. The effects listed play while the button is enabled, the objects listed show only while
 * it is enabled (_enabledObjects) or disabled (_disabledObjects).
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UISystem
{
    [RequireComponent(typeof(Button))]
    public class UIButtonView : View, IUIButtonCommandReceiver, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private TextMeshProUGUI _label;

        [SerializeField]
        private UIButtonCommand _command = new UIButtonCommand();

        [Header("Colors")]
        [SerializeField]
        private bool _usePressedColor = true;
        [SerializeField]
        private Graphic[] _tintedGraphics;
        [SerializeField]
        private Color _selectedColor = Color.white;
        [SerializeField]
        private Color _pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f);
        [SerializeField]
        private Color _lockedColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        [Header("Effects and objects")]
        [SerializeField]
        private bool _disableEffectsOnInactive;
        [SerializeField]
        private EffectView[] _buttonEffects;
        [SerializeField]
        private GameObject[] _enabledObjects;
        [SerializeField]
        private GameObject[] _disabledObjects;

        private Button _button;
        private Graphic[] _tinted;
        private Color[] _startColors;
        private ButtonState _state = ButtonState.None;

        /// <summary>
        /// The Button of the object; the view listens to its onClick from the first use on.
        /// </summary>
        protected Button button
        {
            get
            {
                if (_button == null)
                {
                    _button = GetComponent<Button>();
                    if (_button != null)
                    {
                        _button.onClick.RemoveListener(OnClicked);
                        _button.onClick.AddListener(OnClicked);
                    }
                }
                return _button;
            }
        }

        public UIButtonCommand Command
        {
            get
            {
                // Touching the button starts listening to its clicks.
                _ = button;
                if (_command == null)
                {
                    _command = new UIButtonCommand();
                }
                return _command;
            }
        }

        public TextMeshProUGUI Label
        {
            get { return _label; }
        }

        public bool UsePressedColor
        {
            get { return _usePressedColor; }
        }

        public bool DisableEffectsOnInactive
        {
            get { return _disableEffectsOnInactive; }
        }

        /// <summary>
        /// Whether the button can be clicked; the objects shown per state follow it.
        /// </summary>
        public virtual bool Enable
        {
            get { return button.interactable; }
            set
            {
                if (button.interactable != value)
                {
                    button.interactable = value;
                }
                RefreshActiveObjectsState();
            }
        }

        /// <summary>
        /// Selected and Unselected apply the selected or the normal colours, Disabled the locked
        /// ones; setting the state it has does nothing.
        /// </summary>
        public ButtonState State
        {
            get { return _state; }
            set
            {
                if (_state == value)
                {
                    return;
                }
                _state = value;
                switch (value)
                {
                    case ButtonState.Selected:
                        ApplySelectedColor(true);
                        break;
                    case ButtonState.Unselected:
                        ApplyNormalColor(true);
                        break;
                    case ButtonState.Disabled:
                        ApplyLockedColor(true);
                        break;
                }
            }
        }

        protected virtual void OnEnable()
        {
            // Touching the button starts listening to it.
            if (button == null)
            {
                Debug.LogError(name + ": a UIButtonView needs a Button on its object");
            }
        }

        public virtual void OnClicked()
        {
            Command.Execute(this);
        }

        /// <summary>
        /// The pointer went down on the button: the pressed colour, when used.
        /// </summary>
        public virtual void OnPressed()
        {
            if (_usePressedColor)
            {
                Tint(_pressedColor);
            }
        }

        /// <summary>
        /// The pointer went up: back to the colour of the state.
        /// </summary>
        public virtual void OnReturnToNormalFromPressed()
        {
            if (!_usePressedColor)
            {
                return;
            }
            if (_state == ButtonState.Selected)
            {
                ApplySelectedColor(true);
            }
            else if (_state == ButtonState.Disabled || !Enable)
            {
                ApplyLockedColor(true);
            }
            else
            {
                ApplyNormalColor(true);
            }
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (button != null && button.IsInteractable())
            {
                OnPressed();
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            OnReturnToNormalFromPressed();
        }

        /// <summary>
        /// The colours the graphics had when first tinted.
        /// </summary>
        public void ApplyStartColor()
        {
            Graphic[] graphics = TintedGraphics();
            for (int i = 0; i < graphics.Length; i++)
            {
                if (graphics[i] != null)
                {
                    graphics[i].color = _startColors[i];
                }
            }
        }

        /// <summary>
        /// The flag asks for the colour at once; nothing is animated here, so it always is.
        /// </summary>
        public void ApplyNormalColor(bool instant)
        {
            ApplyStartColor();
        }

        public void ApplySelectedColor(bool instant)
        {
            Tint(_selectedColor);
        }

        public void ApplyLockedColor(bool instant)
        {
            Tint(_lockedColor);
        }

        /// <summary>
        /// Plays the effects while the button is enabled and shown, stops them otherwise.
        /// </summary>
        public void RefreshEffectsState()
        {
            bool play = Enable && gameObject.activeInHierarchy;
            foreach (EffectView effect in Effects())
            {
                if (play)
                {
                    effect.PlayEffect();
                }
                else
                {
                    effect.StopEffect();
                }
            }
        }

        public void OffEffects(bool forced)
        {
            foreach (EffectView effect in Effects())
            {
                effect.StopEffect(forced);
            }
        }

        /// <summary>
        /// Shows the objects of the enabled or the disabled state and hides the others.
        /// </summary>
        public void RefreshActiveObjectsState()
        {
            bool isEnabled = Enable;
            SetObjectsActive(_enabledObjects, isEnabled);
            SetObjectsActive(_disabledObjects, !isEnabled);
        }

        private static void SetObjectsActive(GameObject[] objects, bool active)
        {
            if (objects == null)
            {
                return;
            }
            foreach (GameObject target in objects)
            {
                if (target != null && target.activeSelf != active)
                {
                    target.SetActive(active);
                }
            }
        }

        private EffectView[] Effects()
        {
            if (_buttonEffects == null)
            {
                return new EffectView[0];
            }
            return System.Array.FindAll(_buttonEffects, e => e != null);
        }

        private void Tint(Color color)
        {
            foreach (Graphic graphic in TintedGraphics())
            {
                if (graphic != null)
                {
                    graphic.color = color;
                }
            }
        }

        /// <summary>
        /// The graphics to tint, their start colours recorded on the first call.
        /// </summary>
        private Graphic[] TintedGraphics()
        {
            if (_tinted == null)
            {
                if (_tintedGraphics != null && _tintedGraphics.Length > 0)
                {
                    _tinted = _tintedGraphics;
                }
                else
                {
                    Graphic target = button != null ? button.targetGraphic : null;
                    _tinted = target != null ? new[] { target } : new Graphic[0];
                }
                _startColors = new Color[_tinted.Length];
                for (int i = 0; i < _tinted.Length; i++)
                {
                    _startColors[i] = _tinted[i] != null ? _tinted[i].color : Color.white;
                }
            }
            return _tinted;
        }
    }
}
