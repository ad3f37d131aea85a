// Stand-in for the Unity engine (UnityEngine.UI): uGUI components that keep their state; no drawing, no layout pass. Written from the game's callers.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract partial class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract partial class MaskableGraphic : Graphic
	{
	}

	public partial class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = string.Empty;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
		public Text() { }
	}

	public partial class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); } }
		public Image() { }
	}

	public partial class RawImage : MaskableGraphic
	{
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RawImage() { }
	}

	public partial class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Selectable() { }
	}

	public partial class Button : Selectable, IPointerClickHandler
	{
		[System.Serializable]
		public partial class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		public Button() { }
		public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) m_OnClick.Invoke(); }   // a click on it
	}

	public partial class Toggle : Selectable
	{
		[System.Serializable]
		public partial class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();

		bool m_IsOn;
		// Setting a new value tells the listeners, as in Unity.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}
		public Toggle() { }
	}

	public partial class Slider : Selectable
	{
		[System.Serializable]
		public partial class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;

		float m_Value;
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(m_Value);
			}
		}
		public Slider() { }
	}

	// Keeps the scroll position as set; there is no viewport to move the content in.
	public partial class ScrollRect : UIBehaviour
	{
		// A scroll view always has its content object; one made without it (missing art) gets a blank one when asked, which has
		// what is asked of it (its layout group...), as missing art does.
		[SerializeField] RectTransform m_Content;
		public RectTransform content
		{
			get { if (m_Content == null) { m_Content = (RectTransform)UIParts.Child<Transform>(this, "Content"); m_Content.gameObject.m_Placeholder = true; } return m_Content; }
			set { m_Content = value; }
		}
		public Vector2 normalizedPosition { get; set; }
		public ScrollRect() { }
	}

	public partial class Dropdown : Selectable
	{
		public partial class OptionData
		{
			public string text { get; set; }
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		[System.Serializable]
		public partial class DropdownEvent : UnityEvent<int> { }

		// A dropdown always has its caption label; one made without it (missing art) gets a blank one when asked.
		[SerializeField] Text m_CaptionText;
		public Text captionText
		{
			get
			{
				if (m_CaptionText == null)
				{
					m_CaptionText = UIParts.Child<Text>(this, "Label");
					RefreshShownValue();
				}
				return m_CaptionText;
			}
			set { m_CaptionText = value; RefreshShownValue(); }
		}

		readonly List<OptionData> m_Options = new List<OptionData>();
		public List<OptionData> options { get { return m_Options; } }

		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		int m_Value;
		public int value
		{
			get { return m_Value; }
			set
			{
				if (m_Options.Count == 0) return;
				int v = Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (m_Value == v) return;
				m_Value = v;
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
			}
		}

		public Dropdown() { }

		public void AddOptions(List<string> options)
		{
			foreach (string s in options) m_Options.Add(new OptionData(s));
			RefreshShownValue();
		}

		// The caption shows the chosen option's text.
		public void RefreshShownValue()
		{
			if (m_CaptionText != null)
				m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
		}
	}

	public partial class LayoutElement : UIBehaviour
	{
		public float minWidth { get; set; } = -1f;
		public float minHeight { get; set; } = -1f;
		public float preferredWidth { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
		public LayoutElement() { }
	}

	public abstract partial class LayoutGroup : UIBehaviour
	{
		RectOffset m_Padding = new RectOffset();
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}

	public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public VerticalLayoutGroup() { }
	}

	public partial class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; } = Vector2.zero;
		public GridLayoutGroup() { }
	}

	// No layout pass here: fitting the size is left undone.
	public partial class ContentSizeFitter : UIBehaviour
	{
		public ContentSizeFitter() { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public partial class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

		public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float scaleFactor { get; set; } = 1f;
		public CanvasScaler() { }
	}

	static class UIParts
	{
		// A blank child object carrying T (its RectTransform for T = Transform), placed under the owner.
		internal static T Child<T>(Component owner, string name) where T : Component
		{
			GameObject go = new GameObject(name, owner.gameObject.m_IsAsset);
			go.transform.SetParent(owner.transform, false);
			return typeof(Transform).IsAssignableFrom(typeof(T)) ? (T)(Component)go.transform : go.AddComponent<T>();
		}
	}
}
