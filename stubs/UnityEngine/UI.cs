/*
 * Stand-in for the Unity engine (not the engine): the UI package. UnityEngine (RectTransform,
 * Canvas, CanvasGroup, Sprite), UnityEngine.Events (UnityEvent, UnityAction), UnityEngine.UI
 * (Graphic, MaskableGraphic, Text, Image, RawImage, Selectable, Button, Toggle, ToggleGroup,
 * Slider, ScrollRect, LayoutGroup, GridLayoutGroup, LayoutElement, InputField) and TMPro (TMP_Text
 * and TextMeshProUGUI only: the project's own TMPro folder holds the rest of that namespace). Only
 * the members the game's code calls.
 * Nothing is drawn or laid out: the components keep their state (text, colour, sprite,
 * interactable, isOn, value, listeners...) so the game can set and read it. The state is held in
 * [SerializeField] fields, as Unity holds it, so Instantiate copies it. Input reaches them through
 * the pointer handlers of UnityEngine.EventSystems (EventSystems.cs) as in Unity: a Button invokes
 * onClick on a pointer click when it is active and interactable (and every CanvasGroup above it
 * lets it interact), a Toggle flips isOn. The screen device (ScreenDevice.cs) sends those clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// The Transform of a UI object. The rectangle values are stored; rect is computed from
	/// sizeDelta and pivot alone (no parent layout is done).
	/// </summary>
	public sealed partial class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1,
		}

		private Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 mAnchoredPosition;
		private Vector2 mSizeDelta = new Vector2(100f, 100f);
		private Vector2 mPivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		public Vector2 anchorMin { get { return mAnchorMin; } set { mAnchorMin = value; } }
		public Vector2 anchorMax { get { return mAnchorMax; } set { mAnchorMax = value; } }
		public Vector2 anchoredPosition { get { return mAnchoredPosition; } set { mAnchoredPosition = value; } }
		public Vector2 sizeDelta { get { return mSizeDelta; } set { mSizeDelta = value; } }
		public Vector2 pivot { get { return mPivot; } set { mPivot = value; } }

		/// <summary>The lower left corner relative to the anchors (as Unity derives it).</summary>
		public Vector2 offsetMin
		{
			get { return new Vector2(mAnchoredPosition.x - mSizeDelta.x * mPivot.x, mAnchoredPosition.y - mSizeDelta.y * mPivot.y); }
			set
			{
				Vector2 offset = value - offsetMin;
				mSizeDelta -= offset;
				mAnchoredPosition += new Vector2(offset.x * (1f - mPivot.x), offset.y * (1f - mPivot.y));
			}
		}

		/// <summary>The upper right corner relative to the anchors (as Unity derives it).</summary>
		public Vector2 offsetMax
		{
			get { return new Vector2(mAnchoredPosition.x + mSizeDelta.x * (1f - mPivot.x), mAnchoredPosition.y + mSizeDelta.y * (1f - mPivot.y)); }
			set
			{
				Vector2 offset = value - offsetMax;
				mSizeDelta += offset;
				mAnchoredPosition += new Vector2(offset.x * mPivot.x, offset.y * mPivot.y);
			}
		}

		/// <summary>The rectangle in local space: sizeDelta placed around the pivot.</summary>
		public Rect rect
		{
			get { return new Rect(-mPivot.x * mSizeDelta.x, -mPivot.y * mSizeDelta.y, mSizeDelta.x, mSizeDelta.y); }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal)
				mSizeDelta.x = size;
			else
				mSizeDelta.y = size;
		}

		internal void CopyRectFrom(RectTransform other)
		{
			mAnchorMin = other.mAnchorMin;
			mAnchorMax = other.mAnchorMax;
			mAnchoredPosition = other.mAnchoredPosition;
			mSizeDelta = other.mSizeDelta;
			mPivot = other.mPivot;
		}
	}

	/// <summary>Holds the drawing order of the UI below it; nothing is drawn.</summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed partial class Canvas : Behaviour
	{
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private bool m_OverrideSorting;
		[SerializeField] private string m_SortingLayerName = "Default";

		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
	}

	/// <summary>Alpha and interaction of the UI below it: a group with interactable false blocks clicks.</summary>
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = value < 0f ? 0f : value > 1f ? 1f : value; } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>False when an enabled CanvasGroup on the object or above it is not interactable.</summary>
		internal static bool AllowsInteraction(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.interactable)
						return false;
				}
			}
			return true;
		}
	}

	/// <summary>An image asset: only its name and size (the stand-in decodes no pixels).</summary>
	public class Sprite : Object
	{
		private Rect mRect;

		public Rect rect { get { return mRect; } }

		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			var sprite = new Sprite();
			sprite.mRect = rect;
			sprite.texture = texture;
			sprite.name = texture != null ? texture.name : string.Empty;
			return sprite;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);


	/// <summary>
	/// The listeners added at run time, called in the order they were added. (Listeners Unity
	/// keeps in the serialized scene are not modelled: placeholders have none.)
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> mListeners = new List<Delegate>();

		internal void Add(Delegate call)
		{
			if (call != null)
				mListeners.Add(call);
		}

		internal void Remove(Delegate call)
		{
			int index = mListeners.LastIndexOf(call);
			if (index >= 0)
				mListeners.RemoveAt(index);
		}

		public void RemoveAllListeners()
		{
			mListeners.Clear();
		}

		/// <summary>A copy, so a listener may add or remove listeners while it is called.</summary>
		internal Delegate[] Listeners()
		{
			return mListeners.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Remove(call);
		}

		public void Invoke()
		{
			foreach (Delegate call in Listeners())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Listeners())
				((UnityAction<T0>)call)(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>A UI element that would be drawn: holds its colour.</summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }

		public void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (rt != null && m_Sprite != null)
				rt.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	/// <summary>A control: holds whether it is interactable.</summary>
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;
		private Graphic mTargetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>The graphic the control tints: when not set, a Graphic on the same object.</summary>
		public Graphic targetGraphic
		{
			get { return mTargetGraphic != null ? mTargetGraphic : GetComponent<Graphic>(); }
			set { mTargetGraphic = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		/// <summary>Interactable, and allowed by every CanvasGroup above it.</summary>
		public virtual bool IsInteractable()
		{
			return m_Interactable && CanvasGroup.AllowsInteraction(gameObject);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] private bool m_IsOn;
		[SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();
		private ToggleGroup mGroup;

		public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary>Setting a new value tells the group and calls onValueChanged.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		/// <summary>The group the toggle is in; joining one that has a toggle on turns this one off.</summary>
		public ToggleGroup group
		{
			get { return mGroup; }
			set
			{
				if (mGroup != null)
					mGroup.UnregisterToggle(this);
				mGroup = value;
				if (mGroup != null)
				{
					mGroup.RegisterToggle(this);
					if (m_IsOn)
						mGroup.NotifyToggleOn(this);
				}
			}
		}

		private void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
				return;
			// A group that may not be left empty keeps its last toggle on.
			if (!value && mGroup != null && !mGroup.AllowsSwitchOff && !mGroup.AnyOtherTogglesOn(this) && IsActive())
				return;
			m_IsOn = value;
			if (value && mGroup != null)
				mGroup.NotifyToggleOn(this);
			if (sendCallback)
				m_OnValueChanged.Invoke(m_IsOn);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				isOn = !isOn;
		}
	}

	/// <summary>Keeps at most one of its toggles on.</summary>
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] private bool m_AllowSwitchOff;
		private readonly List<Toggle> mToggles = new List<Toggle>();

		/// <summary>Whether the last toggle on may be turned off.</summary>
		internal bool AllowsSwitchOff { get { return m_AllowSwitchOff; } }

		public void RegisterToggle(Toggle toggle)
		{
			if (!mToggles.Contains(toggle))
				mToggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle)
		{
			mToggles.Remove(toggle);
		}

		/// <summary>Turns every other toggle of the group off.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in mToggles.ToArray())
			{
				if (other != toggle && other.isOn)
					other.isOn = false;
			}
		}

		internal bool AnyOtherTogglesOn(Toggle toggle)
		{
			return mToggles.Exists(t => t != toggle && t.isOn);
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return mToggles.FindAll(t => t.isOn);
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }

		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }

		/// <summary>Clamped to [minValue, maxValue]; a change calls onValueChanged.</summary>
		public virtual float value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}

		private void Set(float input, bool sendCallback)
		{
			float low = Math.Min(m_MinValue, m_MaxValue), high = Math.Max(m_MinValue, m_MaxValue);
			float v = input < low ? low : input > high ? high : input;
			if (v == m_Value)
				return;
			m_Value = v;
			if (sendCallback)
				m_OnValueChanged.Invoke(v);
		}
	}

	/// <summary>A scrolled area: holds its content; nothing moves (velocity stays zero), dragging does nothing.</summary>
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private bool m_Horizontal = true;
		[SerializeField] private bool m_Vertical = true;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

		public Vector2 velocity { get; set; }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}

	/// <summary>Places its children (not modelled).</summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] private float m_MinWidth = -1f;

		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
	}

	/// <summary>A text field: setting its text (the screen device's "type" does) calls onValueChanged.</summary>
	public partial class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (v == m_Text)
					return;
				m_Text = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}
}

namespace TMPro
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>TextMesh Pro's text component base: holds its text (nothing is laid out).</summary>
	public abstract partial class TMP_Text : MaskableGraphic
	{
		[SerializeField] private string m_text = string.Empty;

		public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }

		public void SetText(string sourceText)
		{
			text = sourceText;
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
