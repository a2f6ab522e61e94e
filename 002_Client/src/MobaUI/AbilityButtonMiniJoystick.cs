/*
 * Turns an ability button into a small drag joystick for aiming. A press enters
 * StayInDeathZoneState, which records the press time and the first touch offset and moves to
 * PressedSelectTarget on its first Execute. In PressedSelectTarget, every frame, the
 * MiniJoystickUi limits the touch offset from the underlay centre; that result is scaled by the
 * nub's travel and rotated by the world camera's yaw into a ground-plane aim. After 0.3 s the
 * joystick is shown and aim changes are reported to the mediator. Releasing reports a ShortTap and
 * hides the joystick, and GetButtonDirection and GetButtonPosition hand the aim to callers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Client.Battle;

namespace MobaUI
{
    public class AbilityButtonMiniJoystick : AbilityButton
    {
        #region fileds
        [SerializeField] private MiniJoystickUi _miniJoystick;
        
        private float _moveDirection;
        private float _nubMaxOffset;
        
        private Vector2 _moveDirectionVector;
        
        private Transform _cameraTransform;
        
        private Camera _guiCamera;

        /// <summary>
        /// Set when a press starts on an unpressed button; both the 0.3 s show delay and the
        /// change-reporting delay in SetMoveDirection are measured from it, including while in
        /// CanCancel.
        /// </summary>
        private float _startPressedTime;
        
        private Vector2 _prevMoveDirection;
        
        /// <summary>
        /// Last aim rotated into world space, with the stick's horizontal axis in x and its
        /// vertical axis in z; GetButtonPosition reads it.
        /// </summary>
        private Vector3 _cachedNewDirection;

        #endregion
        public override void Init
        (
            IJoystickButtonsMediator controller, 
            JoystickButtonType buttonType,
            Camera camera,
            Camera guiCamera,
            GameObject clickFx,
            GameObject coolDownFx,
            int abilityId
        )
        {
            // Base Init is not called, so its setup is repeated here with a PressedSelectTarget
            // state added and Pressed mapped to StayInDeathZoneState.
            _startClickFx = clickFx;
            _endCooldownFx = coolDownFx;
            _buttonsMediator = controller;
            JoystickButtonType = buttonType;
            AbilityId = abilityId;
            _cameraTransform = camera.transform;
            _guiCamera = guiCamera;
            
            _spriteController.Init(AbilityButtonStates.Idle);
            _text.gameObject.SetActive(false);

            _fsm = new FiniteStateMachine<AbilityButtonStates>();
            _fsm.AddState(AbilityButtonStates.Idle, new IdleMiniJoysticknState(this));
            _fsm.AddState(AbilityButtonStates.Pressed, new StayInDeathZoneState(this));
            _fsm.AddState(AbilityButtonStates.PressedSelectTarget, new PressedMiniJoystickState(this));
            _fsm.AddState(AbilityButtonStates.CanCancel, new CanCancelMiniJoystickState(this));
            _fsm.AddState(AbilityButtonStates.CoolDown, new MinijoystickCoolDownState(this));
            _fsm.AddState(AbilityButtonStates.Disable, new DisableMiniJoysticknButtonState(this));
            _fsm.AddState(AbilityButtonStates.UnderStatus, new UnderStatusState(this));
            _fsm.AddState(AbilityButtonStates.BattleEnd, new BattleEndState(this));
            _fsm.SetStartState(AbilityButtonStates.Idle);
            _icon.gameObject.transform.position += iconOffset;
            
            // The cast applies before the division, so the division is integer: an underlay 200
            // wide and a nub 81 wide give (int)119 / 2 = 59 pixels of nub travel.
            _nubMaxOffset = (int) (_miniJoystick.RectTransformUnderlay.rect.width - _miniJoystick.RectTransformNub.rect.width)/2;
            _miniJoystick.Init((int)_nubMaxOffset);
        }
        
        /// <summary>
        /// Unlike the base version, the cancel has no guard and returns to Idle from any state,
        /// BattleEnd and Disable included.
        /// </summary>
        public override void CancelUse()
        {
            _miniJoystick.Hide();
            idle();
        }

        /// <summary>
        /// Allowing cancel switches to CanCancel from any state; refusing it goes to
        /// PressedSelectTarget instead of Pressed, so aiming resumes without running the death-zone
        /// entry again.
        /// </summary>
        public override void SetCanCancel(bool canCancel)
        {
            if (canCancel)
            {
                this.canCancel();
            }
            else
            {
                switch (_fsm.CurrentStateType)
                {
                    case AbilityButtonStates.Idle:
                    case AbilityButtonStates.Pressed:
                    case AbilityButtonStates.PressedSelectTarget:
                    case AbilityButtonStates.CoolDown:
                    case AbilityButtonStates.Disable:
                    case AbilityButtonStates.CanCancel:   
                    case AbilityButtonStates.UnderStatus:
                        pressedSelectTarget();
                        break;
                }
            }
        }

        private void pressedSelectTarget()
        {
            _fsm.SwitchState(AbilityButtonStates.PressedSelectTarget, false);
        }

        #region IJoystickButton

        public override float GetButtonDirection()
        {
            return _moveDirection;
        }

        private void SetMoveDirection(Vector2 moveDirection)
        {
            // Dividing by the nub travel scales the offset to stick units: 30 pixels right with 59
            // of travel gives about (0.51, 0).
            moveDirection /= _nubMaxOffset;
            _moveDirectionVector = moveDirection;

            _cachedNewDirection.x = moveDirection.x;
            _cachedNewDirection.y = 0;
            _cachedNewDirection.z = moveDirection.y;

            // Only the camera's yaw is applied, so the stick is read relative to the view: with
            // yaw 90 and the stick pushed right, (1, 0, 0) becomes (0, 0, -1) and Atan2 gives -π/2
            // radians.
            Quaternion rotation = Quaternion.Euler(0, _cameraTransform.rotation.eulerAngles.y, 0);
            _cachedNewDirection = rotation * _cachedNewDirection;
            _moveDirection = Mathf.Atan2(_cachedNewDirection.z, _cachedNewDirection.x);

            var curPressedTime = Time.time - _startPressedTime;
            // For the first 0.3 s nothing is reported and the previous direction is held at zero,
            // so the first call past the threshold reports a change for any non-zero aim.
            if (curPressedTime >= 0.3f)
            {
                if (moveDirection != _prevMoveDirection)
                {
                    _buttonsMediator.SetButtonChanged(this);
                }

                _prevMoveDirection = _moveDirectionVector;
            }
            else
            {
                _prevMoveDirection = Vector2.zero;
            }
        }

        /// <summary>
        /// Seeds the previous direction that SetMoveDirection compares against.
        /// </summary>
        public void StartPress(Vector2 dir)
        {
            _prevMoveDirection = dir;
        }

        public override Geom2d.Vector GetButtonPosition()
        {
            // Clamps the world-space aim to unit length: (1.2, 0.9) has magnitude 1.5 and becomes
            // (0.8, 0.6); shorter vectors pass through unchanged.
            var nmd = new Geom2d.Vector(_cachedNewDirection.x, _cachedNewDirection.z);
            var nmdMag = nmd.Magnitude();
            if (nmdMag > 1)
            {
                nmd /= nmdMag;
            }

            return nmd;
        }

        #endregion

        private Vector2 CalcTouchOffset()
        {
            // Offset in screen pixels from the underlay's centre, projected through the GUI
            // camera, to the last touch position recorded by the pointer handlers.
            var underlayScreenPos = _guiCamera.WorldToScreenPoint(_miniJoystick.RectTransformUnderlay.position);
            var touchOffset = _touchPosition - (Vector2) underlayScreenPos;
            
            return touchOffset;
        }

        #region states
        
        /// <summary>
        /// Idle and Disable keep the base behaviour and also hide the joystick.
        /// </summary>
        protected class IdleMiniJoysticknState : IdleButtonState            
        {
            private AbilityButtonMiniJoystick localContext;
            
            public IdleMiniJoysticknState(AbilityButtonMiniJoystick context) : base(context)
            {
                localContext = context;
            }

            public override void Enter()
            {
                base.Enter();
                localContext._miniJoystick.Hide();
            }
        }
		
        protected class DisableMiniJoysticknButtonState : DisableButtonState
        {
            private AbilityButtonMiniJoystick localContext;
            
            public DisableMiniJoysticknButtonState(AbilityButtonMiniJoystick context) : base(context)
            {
                localContext = context;
            }

            public override void Enter()
            {
                base.Enter();
                localContext._miniJoystick.Hide();
            }
        }

        protected class PressedMiniJoystickState : PressedButtonState
        {
            private AbilityButtonMiniJoystick localContext;
            private bool isLongTap;
            
            public PressedMiniJoystickState(AbilityButtonMiniJoystick context) : base(context)
            {
                localContext = context;
            }

            public override void Enter()
            {
                // Setting IsPressed here, before base.Enter, stops the base state from playing the
                // click effect a second time.
                if (!localContext.IsPressed)
                {
                    localContext._startPressedTime = Time.time;
                    localContext.IsPressed = true;
                    localContext.PlayStartPressFX();
                }
                
                // The value returned by SetTouchOffset, not the raw touch offset, is what seeds
                // and later drives the aim.
                var touchOffset = localContext._miniJoystick.SetTouchOffset(localContext.CalcTouchOffset());
                
                localContext.StartPress(touchOffset);
                
                // Reset on every entry, so when the state is re-entered after the delay, Show is
                // called again on the first Execute.
                isLongTap = false;
                base.Enter();
            }

            /// <summary>
            /// The base Execute is not called, so while the pointer is held the mediator hears of
            /// changes only through SetMoveDirection's check, not every frame.
            /// </summary>
            public override void Execute(float deltaTime)
            {
                var touchOffset = localContext._miniJoystick.SetTouchOffset(localContext.CalcTouchOffset());
                
                localContext.SetMoveDirection(touchOffset);
                
                if (!isLongTap )
                {
                    var curPressedTime = Time.time - localContext._startPressedTime;
                    if (curPressedTime > 0.3f)
                    {
                        localContext._miniJoystick.Show();
                        isLongTap = true;
                    }
                }
                // Release reports a ShortTap and hides the joystick; as in the base state, this
                // repeats on every frame the button stays in this state.
                if (!localContext._isPointerDown)
                {
                    localContext._buttonsMediator.ButtonUsed(localContext, JoystickButtonEventArgs.EventType.ShortTap);
                    localContext._miniJoystick.Hide();
                }
            }
        }
        
        protected class StayInDeathZoneState : PressedButtonState
        {
            private AbilityButtonMiniJoystick localContext;
            
            private Vector2 _deathZoneCenter;
            
            public StayInDeathZoneState(AbilityButtonMiniJoystick context) : base(context)
            {
                localContext = context;
            }

            /// <summary>
            /// The base Enter is not called; its sprite, mediator and effect steps are repeated
            /// here, and the press time is recorded before the first direction is computed.
            /// </summary>
            public override void Enter()
            {
                localContext._spriteController.SetSprite(AbilityButtonStates.Pressed);
                localContext._buttonsMediator.SetReadyToUseButton(localContext);
                if (!localContext.IsPressed)
                {
                    localContext._startPressedTime = Time.time;
                    localContext.IsPressed = true;
                    localContext.PlayStartPressFX();
                }

                _deathZoneCenter = localContext.CalcTouchOffset();
                
                var touchOffset = localContext._miniJoystick.SetTouchOffset(_deathZoneCenter);
                
                localContext.SetMoveDirection(touchOffset);
            }

            /// <summary>
            /// Lasts one frame: the first Execute moves straight to PressedSelectTarget.
            /// </summary>
            public override void Execute(float deltaTime)
            {
                localContext.pressedSelectTarget();
            }
        }
        
        protected class CanCancelMiniJoystickState : CanCancelButtonState
        {
            private AbilityButtonMiniJoystick localContext;
            
            private bool isLongTap;
            private Vector2 _cachedTouchOffset;
            
            public CanCancelMiniJoystickState(AbilityButtonMiniJoystick context) : base(context)
            {
                localContext = context;
            }

            public override void Enter()
            {
                base.Enter();
                isLongTap = false;
                localContext._miniJoystick.SetState(MiniJoystickUi.MiniJoystickState.CanCancel);
            }

            public override void Execute(float deltaTime)
            {
                // The 0.3 s delay is counted from the original press time, which this state does
                // not reset.
                if (!isLongTap )
                {
                    var curPressedTime = Time.time - localContext._startPressedTime;
                    if (curPressedTime > 0.3f)
                    {
                        localContext._miniJoystick.Show();
                        isLongTap = true;
                    }
                }
                
                // Unlike PressedMiniJoystickState, this passes the raw offset to SetMoveDirection,
                // not the value SetTouchOffset returns.
                _cachedTouchOffset = localContext.CalcTouchOffset();
                localContext._miniJoystick.SetTouchOffset(_cachedTouchOffset);
                
                localContext.SetMoveDirection(_cachedTouchOffset);

                base.Execute(deltaTime);
            }
            
            public override void Exit()
            {
                base.Exit();
                localContext._miniJoystick.SetState(MiniJoystickUi.MiniJoystickState.Normal);
            }
        }
        
        protected class MinijoystickCoolDownState : CoolDownButtonState
        {
            private AbilityButtonMiniJoystick localContext;

            public MinijoystickCoolDownState(AbilityButtonMiniJoystick context) : base(context)
            {
                localContext = context;
            }

            /// <summary>
            /// base.Enter already clears IsPressed and dims the icon; the joystick is hidden too,
            /// so no stick stays on screen during the cooldown.
            /// </summary>
            public override void Enter()
            {
                base.Enter();
                localContext.IsPressed = false;
                //не должен указатель нажиматься в этой кнопке
                localContext._miniJoystick.Hide();
            }
        }
        
        #endregion       
    }
}
