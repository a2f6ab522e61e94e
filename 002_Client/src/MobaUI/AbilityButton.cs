/*
 * Drives an on-screen ability button through a small state machine. The IJoystickButton methods
 * are called from outside, and each is a guarded transition: its switch lists the states it may
 * leave, and any other current state ignores the call. Pointer handlers record whether the touch
 * is held and where it is, and OnPointerDown requests Pressed. Update runs the current state's
 * Execute every frame, and the nested state classes set sprites, icon colour, scale and text and
 * report taps to the IJoystickButtonsMediator passed to Init. Init must run before any transition
 * or pointer-down, since these dereference _fsm.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Client;
using Client.Battle;
using static Shared.Battle.Common;

namespace MobaUI
{
	/// <summary>
	/// Contract shared by ability buttons: Unity pointer and drag callbacks plus the
	/// state-transition calls listed below.
	/// </summary>
	public interface IJoystickButton: IPointerDownHandler, IDragHandler, IDropHandler, IPointerUpHandler
	{
		int AbilityId { get; }
		void ChangeIcon(ushort iconId);

		bool IsPressed { get; }
		JoystickButtonType JoystickButtonType { get; }

		void Init
		(
			IJoystickButtonsMediator controller, 
			JoystickButtonType buttonType,
			Camera camera,
			Camera guiCamera,
			GameObject clickFx,
			GameObject coolDownFx, 
			int abilityId
		);
		
		void Disable(string message);
		void SetCoolDown(float readinness, float coolDownTime);
		void SetCanCancel(bool canCancel);
		void SetPressed();
		void CancelUse();
		
		void Enable();
		
		void SetUnderStatus();

		void ResetUnderStatus();
		void AfterCast();
		void Clear();
		void EndBattle();
		float GetButtonDirection();
		Geom2d.Vector GetButtonPosition();
	}
	
	public class AbilityButton : MonoBehaviour, IJoystickButton, IEndDragHandler
	{
		[SerializeField] protected Image _icon;
		/// <summary>
		/// Starts at -1, which no ushort icon id can equal, so the first ChangeIcon call always
		/// loads.
		/// </summary>
		protected int _iconId = -1;
		protected Vector2 _touchPosition;

		protected bool _isPointerDown;
		[SerializeField] protected Text _text;
		[SerializeField] protected AbilityButtonSpriteController _spriteController;
		[SerializeField] protected Image CoolDownRadialImage;
		[SerializeField] protected Image _silenceImage;
		/// <summary>
		/// Init adds this to the icon position once; IdleButtonState then subtracts it on every
		/// entry and adds it on every exit, so these shifts must stay paired.
		/// </summary>
		[SerializeField] protected Vector3 iconOffset = new Vector3(12,-12,0);

		protected GameObject _startClickFx;
		protected GameObject _endCooldownFx;

		public int AbilityId
		{
			get; protected set;
		}
		
		public void ChangeIcon(ushort iconId)
		{
			// The id is stored even when no resource path is found, so repeating the same id
			// neither reloads nor retries.
			if (_iconId != iconId)
			{
				var path = ResourcesHelper.GetGuiResource(iconId);
				if (!string.IsNullOrEmpty(path))
				{
					var icon = ResourceSystem.Instance.LoadAsset<Sprite>(path);
					_icon.sprite = icon;
					_icon.gameObject.SetActive(true);
				}
				else
				{
					_icon.gameObject.SetActive(false);
				}
				
				_iconId = iconId;

			}
		}
		/// <summary>
		/// Written by SetCoolDown on every call, whatever the state, and read each frame by
		/// CoolDownButtonState.Execute, so repeated calls while in CoolDown only update the
		/// countdown.
		/// </summary>
		protected float _coolDownReadinness;
		protected float _coolDownTime;

		public bool IsPressed { get; protected set; }
		public JoystickButtonType JoystickButtonType { get; protected set; }

		protected FiniteStateMachine<AbilityButtonStates> _fsm;
		protected IJoystickButtonsMediator _buttonsMediator;
		
		public virtual void Init(IJoystickButtonsMediator controller, JoystickButtonType buttonType,
		Camera camera, Camera guiCamera, GameObject clickFx, GameObject coolDownFx, int abilityId)
		{
			_startClickFx = clickFx;
			_endCooldownFx = coolDownFx;
			
			JoystickButtonType = buttonType;
			_buttonsMediator = controller;
			AbilityId = abilityId;
			
			_spriteController.Init(AbilityButtonStates.Idle);
			_text.gameObject.SetActive(false);

			// Seven states are registered; PressedSelectTarget has none here, and none of the
			// transition helpers in this class switches to it.
			_fsm = new FiniteStateMachine<AbilityButtonStates>();
			_fsm.AddState(AbilityButtonStates.Idle, new IdleButtonState(this));
			_fsm.AddState(AbilityButtonStates.Pressed, new PressedButtonState(this));
			_fsm.AddState(AbilityButtonStates.CanCancel, new CanCancelButtonState(this));
			_fsm.AddState(AbilityButtonStates.CoolDown, new CoolDownButtonState(this));
			_fsm.AddState(AbilityButtonStates.Disable, new DisableButtonState(this));
			_fsm.AddState(AbilityButtonStates.UnderStatus, new UnderStatusState(this));
			_fsm.AddState(AbilityButtonStates.BattleEnd, new BattleEndState(this));
			_fsm.SetStartState(AbilityButtonStates.Idle);
			_icon.gameObject.transform.position += iconOffset;
		}

		/// <summary>
		/// Entered from every state except Disable itself and BattleEnd; the message becomes the
		/// button text that DisableButtonState shows.
		/// </summary>
		public void Disable(string message)
		{
			switch (_fsm.CurrentStateType)
			{
				case AbilityButtonStates.Idle:
				case AbilityButtonStates.Pressed:
				case AbilityButtonStates.PressedSelectTarget:
				case AbilityButtonStates.CoolDown:
				case AbilityButtonStates.CanCancel:
				case AbilityButtonStates.UnderStatus:
					disable(message);
					break;
			}
		}

		/// <summary>
		/// Only Idle, Pressed, PressedSelectTarget and CanCancel switch to CoolDown; from CoolDown,
		/// Disable, UnderStatus or BattleEnd the values are stored and the state is kept.
		/// </summary>
		public void SetCoolDown(float readinness, float coolDownTime)
		{
			_coolDownReadinness = readinness;
			_coolDownTime = coolDownTime;
			switch (_fsm.CurrentStateType)
			{
				case AbilityButtonStates.Idle:
				case AbilityButtonStates.Pressed:
				case AbilityButtonStates.PressedSelectTarget:
				case AbilityButtonStates.CanCancel:
					cooldown();
					break;
			}
		}

		/// <summary>
		/// True moves to CanCancel and false moves to Pressed, from every state except BattleEnd,
		/// Disable and CoolDown included.
		/// </summary>
		public virtual void SetCanCancel(bool canCancel)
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
					if (canCancel)
					{
						this.canCancel();
					}
					else
					{
						pressed();
					}
					break;
			}
		}

		public virtual void SetPressed()
		{
			switch (_fsm.CurrentStateType)
			{
				case AbilityButtonStates.Idle:
				case AbilityButtonStates.Pressed:
				case AbilityButtonStates.PressedSelectTarget:
				case AbilityButtonStates.CanCancel:
					pressed();
					break;
			}
		}
		/// <summary>
		/// Idle, Disable, UnderStatus and BattleEnd ignore the cancel.
		/// </summary>
		public virtual void CancelUse()
		{
			switch (_fsm.CurrentStateType)
			{
				case AbilityButtonStates.Pressed:
				case AbilityButtonStates.PressedSelectTarget:
				case AbilityButtonStates.CoolDown:
				case AbilityButtonStates.CanCancel:
					idle();
					break;
			}
		}

		/// <summary>
		/// The end-of-cooldown effect plays only when leaving CoolDown; UnderStatus and the other
		/// states ignore Enable.
		/// </summary>
		public void Enable()
		{
			switch (_fsm.CurrentStateType)
			{
				case AbilityButtonStates.CoolDown:
					PlayEndCooldownFX();
					idle();
					break;
				case AbilityButtonStates.Disable:
					idle();
					break;
			}
		}
		public void SetUnderStatus()
		{
			switch (_fsm.CurrentStateType)
			{
				case AbilityButtonStates.Idle:
				case AbilityButtonStates.Pressed:
				case AbilityButtonStates.PressedSelectTarget:
				case AbilityButtonStates.CoolDown:
				case AbilityButtonStates.Disable:
				case AbilityButtonStates.CanCancel:
					setUnderStatus();
					break;
			}
		}
		
		public void ResetUnderStatus()
		{
			switch (_fsm.CurrentStateType)
			{
                case AbilityButtonStates.UnderStatus:
                    idle();
                    break;
			}
		}

		/// <summary>
		/// After a cast from a pressed state the button is disabled with an empty message, which
		/// also clears any earlier text.
		/// </summary>
		public void AfterCast()
		{
			switch (_fsm.CurrentStateType)
			{
				case AbilityButtonStates.Pressed:
				case AbilityButtonStates.PressedSelectTarget:
					disable(string.Empty);
					break;
			}
		}
		
		/// <summary>
		/// Sends every state except Idle and BattleEnd back to Idle.
		/// </summary>
		public void Clear()
		{
			switch (_fsm.CurrentStateType)
			{
				case AbilityButtonStates.Pressed:
				case AbilityButtonStates.PressedSelectTarget:
				case AbilityButtonStates.CoolDown:
				case AbilityButtonStates.Disable:
				case AbilityButtonStates.CanCancel:
				case AbilityButtonStates.UnderStatus:
					idle();
					break;
			}
		}

		/// <summary>
		/// None of this class's public transitions lists BattleEnd as a source, so once here the
		/// base button stays in BattleEnd.
		/// </summary>
		public void EndBattle()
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
					endBattle();
					break;
			}
		}

		public enum AbilityButtonStates
		{
			Idle             = 0x0, 
			Pressed          = 0x1,
			PressedSelectTarget = 0x2,
			CoolDown         = 0x3,
			Disable          = 0x4,
			CanCancel = 0x5,
			UnderStatus = 0x6,
			BattleEnd = 0x7
		}

		/// <summary>
		/// These helpers switch without any check; the guards live in the public methods above, and
		/// subclasses call the helpers directly to skip those guards.
		/// </summary>
		protected void disable(string message)
		{
			_text.text = message;
			_fsm.SwitchState(AbilityButtonStates.Disable, false);
		}
		
		protected void idle()
		{
			_fsm.SwitchState(AbilityButtonStates.Idle, false);
		}

		protected void canCancel()
		{
			_fsm.SwitchState(AbilityButtonStates.CanCancel, false);
		}

		protected void setUnderStatus()
		{
			_fsm.SwitchState(AbilityButtonStates.UnderStatus, false);
		}

		protected void pressed()
		{
			_fsm.SwitchState(AbilityButtonStates.Pressed, false);
		}

		private void cooldown()
		{
			_fsm.SwitchState(AbilityButtonStates.CoolDown, false);
		}
		
		private void endBattle()
		{
			_fsm.SwitchState(AbilityButtonStates.BattleEnd, false);
		}

		#region IJoystickButton

		public virtual float GetButtonDirection()
		{
			return 0;
		}

		public virtual Geom2d.Vector GetButtonPosition()
		{
			return Geom2d.Vector.Zero;
		}

		#endregion

		/// <summary>
		/// Before Init, _fsm is null and the button does nothing each frame; after Init the current
		/// state's Execute runs once per frame with the frame's delta time.
		/// </summary>
		protected virtual void Update()
		{
			if (_fsm != null)
			{
				_fsm.Execute(Time.deltaTime);
			}
		}

		/// <summary>
		/// A touch starts a press; whether it becomes a tap is decided later, when the state's
		/// Execute reads _isPointerDown.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			_isPointerDown = true;
			_touchPosition = eventData.position;
			SetPressed();
		}

		/// <summary>
		/// Up, drop and end-drag only clear the flag; the current state acts on it at its next
		/// Execute.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData)
		{
			_isPointerDown = false;
		}

		public void OnDrag(PointerEventData eventData)
		{
			_touchPosition = eventData.position;
		}

		public void OnDrop(PointerEventData eventData)
		{
			_isPointerDown = false;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			_isPointerDown = false;
		}

		protected class IdleButtonState : BaseState<AbilityButton, AbilityButtonStates> 
		{
			public IdleButtonState(AbilityButton context) : base(context)
			{
			}

			public override void Enter()
			{
				// Entering Idle undoes Exit: full scale instead of 0.9, and the iconOffset shift
				// reversed.
				_context.IsPressed = false;
				_context._spriteController.SetSprite(AbilityButtonStates.Idle);
                _context._icon.gameObject.transform.localScale = Vector3.one * 1f;				
                _context._icon.gameObject.transform.position -= _context.iconOffset;
			}
			
			public override void Exit()
			{
				base.Exit();
                _context._icon.gameObject.transform.localScale = Vector3.one * 0.9f;
                _context._icon.gameObject.transform.position += _context.iconOffset;
			}
		}
		
		protected class PressedButtonState : BaseState<AbilityButton, AbilityButtonStates>
		{
			public PressedButtonState(AbilityButton context) : base(context)
			{
			}

			public override void Enter()
			{
				
				_context._spriteController.SetSprite(AbilityButtonStates.Pressed);
				_context._buttonsMediator.SetReadyToUseButton(_context);
				// IsPressed stays true through CanCancel, so coming back to Pressed from there
				// does not replay the click effect.
				if (!_context.IsPressed)
				{
					_context.PlayStartPressFX();
				}
				
				_context.IsPressed = true;
			}

			public override void Execute(float deltaTime)
			{
				// With the pointer released, a ShortTap is reported on every frame the button
				// stays Pressed; while the pointer is held, the mediator is told each frame that
				// the button changed.
				if (!_context._isPointerDown)
				{
					_context._buttonsMediator.ButtonUsed(_context, JoystickButtonEventArgs.EventType.ShortTap);
				}
				else
				{
					_context._buttonsMediator.SetButtonChanged(_context);
				}
			}

			public override void Exit()
			{
				base.Exit();
			}
		}
		
		protected class CoolDownButtonState : BaseState<AbilityButton, AbilityButtonStates>
		{
			public CoolDownButtonState(AbilityButton context) : base(context)
			{
			}

			public override void Enter()
			{
				_context.IsPressed = false;
				_context._spriteController.SetSprite(AbilityButtonStates.CoolDown);
				_context._text.gameObject.SetActive(true);
				// The icon keeps its colour but drops to 0.33 alpha while cooling down; Exit
				// restores alpha 1.
				_context._icon.color = new Color(_context._icon.color.r, _context._icon.color.g, _context._icon.color.b, 0.33f);
                if (_context.CoolDownRadialImage != null)
                {
                    _context.CoolDownRadialImage.gameObject.SetActive(true);
                }
			}

			public override void Execute(float deltaTime)
			{
				// The label rounds up, so a readiness of 2.1 shows 3; with a cool-down time of 7
				// the radial image is filled to 0.3.
				_context._text.text = Mathf.CeilToInt(_context._coolDownReadinness).ToString();

                if (_context.CoolDownRadialImage != null)
                {
                    _context.CoolDownRadialImage.fillAmount = _context._coolDownReadinness/_context._coolDownTime;
                }				
			}

			public override void Exit()
			{
                if (_context.CoolDownRadialImage != null)
				{
					_context.CoolDownRadialImage.gameObject.SetActive(false);
				}
				_context._icon.color = new Color(_context._icon.color.r, _context._icon.color.g, _context._icon.color.b, 1);
				_context._text.gameObject.SetActive(false);
				base.Exit();
			}
		}
		
		protected class DisableButtonState : BaseState<AbilityButton, AbilityButtonStates>
		{
			public DisableButtonState(AbilityButton context) : base(context)
			{
			}

			public override void Enter()
			{
				_context.IsPressed = false;
				_context._spriteController.SetSprite(AbilityButtonStates.Disable);
				_context._text.gameObject.SetActive(true);
				_context._icon.color = new Color(_context._icon.color.r, _context._icon.color.g, _context._icon.color.b, 0.33f);
			}
			
			public override void Exit()
			{
				_context._spriteController.SetSprite(AbilityButtonStates.Idle);
				_context._text.gameObject.SetActive(false);
				_context._icon.color = new Color(_context._icon.color.r, _context._icon.color.g, _context._icon.color.b, 1);
				base.Exit();
			}
		}
		
		protected class UnderStatusState : BaseState<AbilityButton, AbilityButtonStates>
		{
			private Color _iconColor;

			public UnderStatusState(AbilityButton context) : base(context)
			{
			}

			public override void Enter()
			{
				_context.IsPressed = false;
				_context._spriteController.SetSprite(AbilityButtonStates.UnderStatus);
				// _silenceImage is used without a null check, unlike CoolDownRadialImage, so it
				// must be assigned on any button that can enter UnderStatus.
				_context._silenceImage.gameObject.SetActive(true);
				_iconColor = _context._icon.color;
				// The icon takes the silence image's colour at 0.3 alpha; Exit restores the icon's
				// own colour at full alpha.
				_context._icon.color = new Color(_context._silenceImage.color.r, _context._silenceImage.color.g, _context._silenceImage.color.b, 0.3f);
			}
			
			public override void Exit()
			{
				base.Exit();
				_context._silenceImage.gameObject.SetActive(false);
				_context._icon.color = new Color(_iconColor.r, _iconColor.g, _iconColor.b, 1);
			}
		}

		protected class CanCancelButtonState : BaseState<AbilityButton, AbilityButtonStates>
		{
			public CanCancelButtonState(AbilityButton context) : base(context)
			{
			}

			public override void Enter()
			{
				// Only the sprite changes; IsPressed and the icon's look stay as the previous
				// state left them.
				_context._spriteController.SetSprite(AbilityButtonStates.CanCancel);
			}
		}

		protected class AfterCastState : BaseState<AbilityButton, AbilityButtonStates>
		{
			public AfterCastState(AbilityButton context) : base(context)
			{
			}
		}
		
		/// <summary>
		/// BattleEndState overrides nothing, so the button keeps whatever look the previous state's
		/// Exit left.
		/// </summary>
		protected class BattleEndState : BaseState<AbilityButton, AbilityButtonStates>
		{
			public BattleEndState(AbilityButton context) : base(context)
			{
			}
		}

		/// <summary>
		/// Both effect players turn an already active object off first, because SetActive(true) on
		/// an active object does nothing and the effect would not restart.
		/// </summary>
		protected void PlayStartPressFX()
		{
			if (_startClickFx != null)
			{
				if (_startClickFx.activeSelf)
				{
					_startClickFx.SetActive(false);
				}
				_startClickFx.SetActive(true);
			}
		}
		
		protected void PlayEndCooldownFX()
		{
			if (_endCooldownFx != null)
			{
				if (_endCooldownFx.activeSelf)
				{
					_endCooldownFx.SetActive(false);
				}
				_endCooldownFx.SetActive(true);
			}
		}
	}
}
