/*
 * Bridges the on-screen joystick view to game code. While the window is shown, it subscribes to
 * the control panel's move, tap, touch, ability and attack events, re-raises them as its own
 * events, and registers the panel with a visibility controller. Two config flags choose the
 * joystick style and stay bound to the view, except between a hide and the next show. The other
 * public methods pass button visibility, ability, cooldown, blocking and lock commands straight to
 * the panel.
 */
using System;
using Client.Battle;
using Client.Control;
using Client.Core;
using Client.Network;
using Shared;
using Shared.Battle;
using UISystem;
using UnityEngine;
using Utils;

namespace Client.Visual.Controllers
{
    public class JoystickController : BaseWindowController
    {
        public IWorldView World;
        private JoystickView _joystickView;
        /// <summary>
        /// Handed to the panel on each show and withdrawn on hide.
        /// </summary>
        private readonly IVisibilityController _visibilityController;

        /// <summary>
        /// Empty delegates let the forwarders raise these events without null checks, even when
        /// nothing is subscribed.
        /// </summary>
        public event Action<Vector2, float> MoveEvent = delegate { };
        public event Action<JoystickButtonEventArgs> AbilityButtonEvent = delegate { };
        public event Action<DefaultAttackButtonEventArgs> AttackEvent = delegate { };
        public event Action<Vector2> ScreenTapEvent = delegate { };
        public event Action ScreenTouchBeganEvent = delegate { };

        public JoystickController(IVisibilityController visibilityController) : 
            base(null, UISystem.Constants.WindowType.Joystick)
        {
            _visibilityController = visibilityController;
            JoystickView.Init();
            var tapJoystickProp = Core.Director.Instance.GameConfig.UseJoystickWithTap;
            tapJoystickProp.Bind(changeJoystickType, true);
            // Each handler is also applied once directly with the current value, so the view
            // matches the config right away.
            changeJoystickType(tapJoystickProp.Get());

            var slimeJoystickProp = Core.Director.Instance.GameConfig.UseSlimeJoystick;
            slimeJoystickProp.Bind(changeSlimeJoystick, true);
            changeSlimeJoystick(slimeJoystickProp.Get());
        }


        /// <summary>
        /// Lazy cast of View; it is null if the view has another type.
        /// </summary>
        private JoystickView JoystickView
        {
            get
            {
                if (_joystickView == null)
                {
                    _joystickView = View as JoystickView;
                }
                return _joystickView;
            }
        }

        private void changeJoystickType(bool useTapJoystickProp)
        {
            JoystickView.ControlPanel.UseExperimentalJoystick = useTapJoystickProp;
        }

        private void changeSlimeJoystick(bool useSlimeJoystick)
        {
            JoystickView.ControlPanel.UseSlimeJoystick = useSlimeJoystick;
        }

        public override void OnWindowWillShow()
        {
            // Panel subscriptions last only while the window is shown. The controller's own events
            // keep their subscribers across hide and show.
            JoystickView.ControlPanel.AbilityButtonEvent += OnAbilityButtonEvent;
            JoystickView.ControlPanel.AttackButtonEvent += OnAttackButtonEvent;
            JoystickView.ControlPanel.MoveEvent += OnMoveEvent;
            JoystickView.ControlPanel.TapEvent += OnScreenTapEvent;
            JoystickView.ControlPanel.TouchBeganEvent += OnTouchBeganEvent;

            JoystickView.ControlPanel.RegisterJoystick(_visibilityController);

            var tapJoystickProp = Core.Director.Instance.GameConfig.UseJoystickWithTap;
            // Detaching before binding keeps a single binding, since the constructor already bound
            // and a show can follow a hide any number of times.
            tapJoystickProp.Detach(changeJoystickType);
            tapJoystickProp.Bind(changeJoystickType, true);

            var slimeJoystickProp = Core.Director.Instance.GameConfig.UseSlimeJoystick;
            slimeJoystickProp.Detach(changeSlimeJoystick);
            slimeJoystickProp.Bind(changeSlimeJoystick, true);
        }

        public override void OnWindowDidHide()
        {
            JoystickView.ControlPanel.AbilityButtonEvent -= OnAbilityButtonEvent;
            JoystickView.ControlPanel.AttackButtonEvent -= OnAttackButtonEvent;
            JoystickView.ControlPanel.MoveEvent -= OnMoveEvent;
            JoystickView.ControlPanel.TapEvent -= OnScreenTapEvent;
            JoystickView.ControlPanel.TouchBeganEvent -= OnTouchBeganEvent;

            JoystickView.ControlPanel.UnregisterJoystick(_visibilityController);

            // The config bindings are detached on hide and made again on show.
            var tapJoystickProp = Core.Director.Instance.GameConfig.UseJoystickWithTap;
            tapJoystickProp.Detach(changeJoystickType);

            var slimeJoystickProp = Core.Director.Instance.GameConfig.UseSlimeJoystick;
            slimeJoystickProp.Detach(changeSlimeJoystick);
        }

        public void HideButton(JoystickButtonType joystickButtonType)
        {
            JoystickView.ControlPanel.ButtonPanel.HideButton(joystickButtonType);
        }

        public void ShowButton(JoystickButtonType joystickButtonType)
        {
            JoystickView.ControlPanel.ButtonPanel.ShowButton(joystickButtonType);
        }

        public void ChangeAbility(JoystickButtonType joystickButtonType, bool useMiniJoystick, ushort joystickIconPrefabId, int abilityId)
        {
            JoystickView.ControlPanel.ButtonPanel.ChangeAbility(joystickButtonType, useMiniJoystick, joystickIconPrefabId, abilityId);
        }

        public void SetButtonCooldown(JoystickButtonType joystickButtonType, float timeLeft, float coolDownTime)
        {
            // SetCooldown takes the full cooldown before the time left, which is the reverse of
            // this method's parameter order.
            JoystickView.ControlPanel.ButtonPanel.SetCooldown(joystickButtonType, coolDownTime, timeLeft);
        }

        public void RefreshParamSet(IUnitParams component)
        {
            // Walks each button type from ATTACK up to enum value 5. A null component blocks every
            // one of them.
            for (var i = JoystickButtonType.ATTACK; (int)i < 6; i++)
            {
                // ATTACK is blocked by Blind and every other button by Silence. For example,
                // Silence true and Blind false leaves only ATTACK usable.
                var blockButton = component == null ||
                                  ((i == JoystickButtonType.ATTACK) ? component.Blind : component.Silence);

                if (blockButton)
                {
                    JoystickView.ControlPanel.ButtonPanel.BlockButton(i);
                }
                else
                {
                    JoystickView.ControlPanel.ButtonPanel.UnblockButton(i);
                }
            }
        }

        public void ResetJoystick()
        {
            JoystickView.ControlPanel.ResetControls();
        }

        public void RefreshJoystick()
        {
            JoystickView.ControlPanel.RefreshControls();
        }

        public void EndBattle(bool isBattleEnd)
        {
            // At battle end, both the button panel and the joystick are frozen.
            JoystickView.ControlPanel.ButtonPanel.LockButtons(JoystickButtonType.NONE);
            JoystickView.ControlPanel.ApplyJoystickState(JoystickState.Locked);
        }


        /// <summary>
        /// This forwarder and the ones below re-raise each panel event unchanged to the
        /// controller's subscribers.
        /// </summary>
        private void OnScreenTapEvent(Vector2 pos)
        {
            ScreenTapEvent(pos);
        }

        private void OnTouchBeganEvent()
        {
            ScreenTouchBeganEvent();
        }

        private void OnMoveEvent(Vector2 direction, float power)
        {
            MoveEvent(direction, power);
        }

        private void OnAbilityButtonEvent(JoystickButtonEventArgs arg)
        {
            AbilityButtonEvent(arg);
        }

        private void OnAttackButtonEvent(DefaultAttackButtonEventArgs arg)
        {
            AttackEvent(arg);
        }
    }
}
