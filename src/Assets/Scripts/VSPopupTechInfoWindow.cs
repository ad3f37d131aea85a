/*
 * A single tech tooltip reached through static ShowTech and HideTech, which use the instance
 * registered in Awake. Show fills the texts, places the window at a screen point clamped inside
 * its parent, and starts a 0.25 s tween whose completion enables closing. After that, a new touch
 * that does not land on the object named after the tech hides the window. Update re-reads name and
 * level every frame while active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

class VSPopupTechInfoWindow : MonoBehaviour
{
    VSTechType _techType;

    public Text textName;
    public Text textClassify;
    public Text textFront;
    public Text textDesc;
    public Text textLevel;

    /// <summary>
    /// Set by Awake. The static members depend on an instance that has already woken.
    /// </summary>
    private static VSPopupTechInfoWindow inst;
    private float value;

    /// <summary>
    /// enableClose turns on only when the open tween completes, so touches in the first 0.25 s
    /// never close the window.
    /// </summary>
    private bool inShown;
    private bool enableClose;


    public static void ShowTech(VSTechType techType, Vector2 position)
    {
        inst.Show(techType, position);
    }

    public static void HideTech()
    {
        inst.Hide();
    }

    public static bool isInShown
    {
        get { return inst.inShown; }
    }

    public static VSTechType curTechType
    {
        get { return inst._techType; }
    }

	void Awake()
	{
		inst = this;
		// The window starts hidden, and Show activates it.
		gameObject.SetActive(false);
	}

	private bool _IsPointerTouchButNotOnButton()
	{
		Vector2 position = new Vector2();
		bool isClick = false;
		// Only a touch in its Began phase counts, and the first one found is used. Mouse input is
		// not checked.
		if (Input.touches.Length > 0)
		{
			for (int idx = 0; idx < Input.touches.Length; idx++)
			{
				if (Input.GetTouch(idx).phase == TouchPhase.Began)
				{
					position = Input.GetTouch(idx).position;
					isClick = true;
					break;
				}
			}
		}

		if (!isClick)
		{
			return false;
		}

		var pointer = new PointerEventData(EventSystem.current);
		pointer.position = position;

		bool corret = false;
		List<RaycastResult> list = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointer, list);

		foreach (var result in list)
		{
			// Hits are matched by GameObject name, so the tech's button must be named exactly like
			// the VSTechType value. Touching that button keeps the window open.
			if (result.gameObject.name == _techType.ToString())
			{
				corret = true;
			}
		}

		return !corret;
	}

	void Update()
	{
		if (inShown && enableClose)
		{
			if (_IsPointerTouchButNotOnButton())
			{
				Hide();
			}
		}

        // Refreshed every frame; for example, level 2 of max 5 shows as 2/5.
        VSTech tech = VSTechDefine.Get(_techType);
        int techLevel = VSWorldData.playerFleet.GetTech(_techType);

        textName.text = AlralioLocalization.GetCore("Tech", _techType.ToString());
        textLevel.text = techLevel + "/" + tech.maxLevel;
    }

	public void Hide()
	{
		gameObject.SetActive(false);
		inShown = false;
		enableClose = false;
		value = 0.0f;
	}


	private void _ClampToWindow()
	{
		var rectTransform = GetComponent<RectTransform>();
		Vector3 pos = rectTransform.localPosition;

		// These offsets keep the window's whole rect inside its parent's rect.
		Vector3 minPosition = transform.parent.GetComponent<RectTransform>().rect.min - rectTransform.rect.min;
		Vector3 maxPosition = transform.parent.GetComponent<RectTransform>().rect.max - rectTransform.rect.max;

		pos.x = Mathf.Clamp(rectTransform.localPosition.x, minPosition.x, maxPosition.x);
		pos.y = Mathf.Clamp(rectTransform.localPosition.y, minPosition.y, maxPosition.y);

		rectTransform.localPosition = pos;
	}

	public void Show(VSTechType techType, Vector2 position)
	{
        _techType = techType;
        gameObject.SetActive(true);
        inShown = true;

        bool enable = VSWorldData.playerFleet.IsTechEnable(_techType);
        VSTech tech = VSTechDefine.Get(techType);

        int techLevel = VSWorldData.playerFleet.GetTech(techType);

        textName.text = AlralioLocalization.GetCore("Tech", techType.ToString());
        textLevel.text = techLevel + "/" + tech.maxLevel;

        // A locked tech shows its requirement in red. The text is empty if front is empty, a
        // Classify format if front starts with Classify, and otherwise the required tech's name
        // with frontParam.
        if (!enable)
        {
            if(tech.front == string.Empty)
            {
                textFront.text = string.Empty;
            }
            else if(tech.front.StartsWith("Classify"))
            {
                textFront.text = AlralioLocalization.FormatUI("Tech_Front_" + tech.front.ToString(), tech.frontParam);
            }
            else
            {
                textFront.text = AlralioLocalization.FormatUI("Tech_Front", tech.frontParam, AlralioLocalization.GetCore("Tech", tech.front.ToString()));
            }
            textFront.color = Color.red;
        }
        else
        {
            textFront.color = Color.green;
            textFront.text = AlralioLocalization.GetUI("TechClickAgainToAdd");
        }

        textClassify.text = AlralioLocalization.GetUI("Tech_Classify_" + tech.classify.ToString());
        textDesc.text = AlralioLocalization.FormatCore("TechDesc", techType.ToString(), tech.value, tech.value2);

        Vector2 localPosition;
        // The null camera suits a Screen Space Overlay canvas. The screen point becomes the
        // parent's local point.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), position, null, out localPosition);

        RectTransform parentRectTrans = transform.parent.GetComponent<RectTransform>();
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.localPosition = localPosition;
        _ClampToWindow();

        this.enableClose = false;
        // Stopping an earlier tween lets a re-open restart from 0 and keeps that tween's
        // completion from enabling close early.
        iTween.Stop(gameObject);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.0f,
            "to", 1.0f,
            "time", 0.25f,
            "ignoretimescale", true,
            "onupdate", "_OnUpdate",
            "oncomplete", "_EnableClose"));
    }

    private void _OnUpdate(float v)
    {
    }

    /// <summary>
    /// Completion callback that iTween finds by the name given in oncomplete.
    /// </summary>
    private void _EnableClose()
    {
        this.enableClose = true;
    }

    public void OnClick()
    {
    }
}
