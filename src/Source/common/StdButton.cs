/*
 * Custom UI button that tints its own Image and an optional Icon child by pointer state and raises
 * UnityEvents for click, enter, leave, press and drag. Awake picks a four-entry palette from
 * colorType, caches the components, then enables the button so the Normal tint is applied. A click
 * fires on pointer-up only after a pointer-down accepted while interactable.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


[ExecuteInEditMode]
public class StdButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler ,IDragHandler , IPointerEnterHandler , IPointerExitHandler
{
	

	#region Delegate
	/// <summary>
	/// Concrete serializable subclasses let these events be held as fields. PressEvent carries true
	/// on press and false on release.
	/// </summary>
	[Serializable]
	public class PressEvent:UnityEvent<bool>
	{}
	[Serializable]
	public class DragEvent:UnityEvent<Vector2>
	{}
	#endregion
	
	#region ColorType
	public enum ColorType
	{
		Standard,
		ListItem,
		PopupItem,
	}
	/// <summary>
	/// Read only in Awake; ListItem and PopupItem share one palette.
	/// </summary>
	public ColorType colorType=ColorType.Standard;

	public enum ColorState
	{
		Normal,
		Highlight,
		Pressed,
		Disable,
	}
	#endregion
	
	#region Events
	public UnityEvent onClick;

	[HideInInspector]
	public UnityEvent onEnter=new UnityEvent();
	[HideInInspector]
	public UnityEvent onLeave=new UnityEvent();
	[HideInInspector]
	public PressEvent onPress=new PressEvent();
	[HideInInspector]
	public DragEvent onDrag=new DragEvent();

	#endregion


	private bool m_Interactable=true;

	//组件	
	Image m_Image;
	Text m_Text;
	Image m_Icon;
	
	protected Color[] m_Color=new Color[4];
	protected Color[] m_TextColor=new Color[4];
	protected Color[] m_IconColor=new Color[4];
	public bool isEnter{get;private set;}
	public bool isPress{get;private set;}

	/// <summary>
	/// Setting it repaints at once, to Normal or Disable; while false, the enter, exit and down
	/// handlers do nothing.
	/// </summary>
	public bool interactable	{
		get	{ return m_Interactable; }
		set {
			m_Interactable=value;
			if(m_Interactable)
			{
				_SetColor(ColorState.Normal);
			}
			else	
			{
				_SetColor(ColorState.Disable);
			}
		}
	}
	
	void _SetColor(ColorState ct)
	{
		if(m_Image)
		{
			m_Image.color=m_Color[(int)ct];
		}
		if(m_Icon)
		{
			m_Icon.color=m_IconColor[(int)ct];
		}
	}

	virtual public void Awake()
	{
		//Set Default
		if(colorType==ColorType.Standard)
		{
			
			//Button
			m_Color[0]=VSUtils.HexToColor(0x15414DFF); 
			m_Color[1]=VSUtils.HexToColor(0x3E7496); 
			m_Color[2]=VSUtils.HexToColor(0x197897AC); 
			m_Color[3]=VSUtils.HexToColor(0xD4FFFF);//Disable

			m_TextColor[0]=VSUtils.HexToColor(0x7DE7FFFF);
			m_TextColor[1]=VSUtils.HexToColor(0x7DE7FFFF);
			m_TextColor[2]=VSUtils.HexToColor(0x7DE7FFFF);
			m_TextColor[3]=VSUtils.HexToColor(0x7DE7FFFF);//Disable

			//icon
			m_IconColor[0]=Color.white;
			m_IconColor[1]=Color.white;
			m_IconColor[2]=Color.white;
			m_IconColor[3]=Color.white;
		}
		else
		{
			
			//Button
			m_Color[0]=VSUtils.HexToColor(0x6BFF96); 
			m_Color[1]=VSUtils.HexToColor(0x3E7496); 
			m_Color[2]=VSUtils.HexToColor(0x79760098); 
			m_Color[3]=VSUtils.HexToColor(0x3B4A4EFF);//Disable
			
			m_TextColor[0]=VSUtils.HexToColor(0x7DE7FFFF);
			m_TextColor[1]=VSUtils.HexToColor(0x7DE7FFFF);
			m_TextColor[2]=VSUtils.HexToColor(0x7DE7FFFF);
			m_TextColor[3]=VSUtils.HexToColor(0x7DE7FFFF);//Disable
			
			//icon
			m_IconColor[0]=Color.white;
			m_IconColor[1]=Color.white;
			m_IconColor[2]=Color.white;
			m_IconColor[3]=Color.white;
		}

		m_Image=GetComponent<Image>();

		Transform t=transform.Find("Text");
		if(t&&t.GetComponent<Text>())
		{
			m_Text=t.GetComponent<Text>();
		}
		
		// The Icon is taken only if it is active during Awake.
		t=transform.Find("Icon");
		if(t!=null&&t.gameObject.activeSelf)
		{
			m_Icon=t.GetComponent<Image>();
		}
		// Runs after the lookups so the Normal tint reaches m_Image and m_Icon.
		interactable=true;
	}
	void Start()
	{

	}


	/// <summary>
	/// Pointer-up goes to the object that got the pointer-down, so a release elsewhere still
	/// clicks. onPress(false) fires even when not interactable.
	/// </summary>
	public void OnPointerUp (PointerEventData data)
	{
		if(interactable)
		{
			_SetColor(ColorState.Normal);
			if (isPress)
			{
				onClick.Invoke();
			}
			isPress=false;
			data.Use();
		}

	    onPress.Invoke(false);
	}

	public void OnPointerEnter(PointerEventData eventData){
		if(interactable){	
			_SetColor(ColorState.Highlight);

			onEnter.Invoke();
		}
	}

	public void OnPointerExit (PointerEventData eventData) {
		if(interactable){
			_SetColor(ColorState.Normal);
			
			onLeave.Invoke();
		}
	}

	public void OnPointerDown(PointerEventData data)
	{
		if(interactable)
		{
			isPress=true;
			_SetColor(ColorState.Pressed);
			data.Use();
			onPress.Invoke(true);
		}
	}

	/// <summary>
	/// Forwards the screen position on every drag step, regardless of interactable.
	/// </summary>
	public void OnDrag(PointerEventData data)
	{
		onDrag.Invoke(data.position);
	}

}
