/*
 * Keeps a single info popup reachable through static calls, with Awake storing the instance and
 * hiding it. Show activates it, broadcasts the source to its panel, and places it at a screen
 * point clamped inside the parent rect. It then starts a 0.25 s unscaled tween. Only when that
 * tween completes does Update begin closing the popup on a new touch that lands on no Clickable
 * object, so the touch that opened it cannot close it straight away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(VSGenericInfo_MainPanel))]
class VSGenericInfo_PopupWindow : VSGenericInfo_Clickable {
	float value = 0f; 
	bool inShown = false;
	bool enableClose = false;
	static VSGenericInfo_PopupWindow inst;

	/// <summary>
	/// Each static entry point relies on Awake having already set inst.
	/// </summary>
	public static void ShowGenericInfo(VSGenericSource source) {
		inst.Show(source, ((RectTransform)source.GetComponent<RectTransform>()).position);
	}

	public static void ShowGenericInfo(VSGenericSource source, Vector2 clickPosition) {
		inst.Show(source, clickPosition);
	}

	public static void HideTech() {
		inst.Hide();
	}

	public static bool isInShown {
		get {
			return inst.inShown;
		}
	}
	
	void Awake() {
		inst = this;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Only a touch in its Began phase counts, and only the first one found is raycast against the
	/// UI. With no such touch, the method returns false.
	/// </summary>
	bool _IsPointerTouchButNotOnButton() {
		Vector2 position = new Vector2();
		bool isPointerDown = false;

		if (Input.touches.Length > 0) {
			for (int i = 0; i < Input.touches.Length; ++i) {
				if (Input.GetTouch(i).phase == TouchPhase.Began) {
						position = Input.GetTouch(i).position;
						isPointerDown = true;
						break;
				}
			}
		}

		if (!isPointerDown) return false;

		PointerEventData pointer = new PointerEventData(EventSystem.current);
		pointer.position = position;

		bool isPointerOnButton = false;
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointer, results);
		foreach (var item in results) { 
			if (item.gameObject.GetComponent<VSGenericInfo_Clickable>())
				isPointerOnButton = true;
		}

		return !isPointerOnButton;
	}
	
	void Update() {
		if (inShown && enableClose) {
			if (_IsPointerTouchButNotOnButton())
				Hide();
		}
	}

	public void Hide() {
		gameObject.SetActive(false);
		inShown = false;
		enableClose = false;
		value = 0f;
	}

	/// <summary>
	/// Keeps the popup rect inside its parent. For example, a parent rect min x of -400 and a popup
	/// rect min x of -100 allow a local x no lower than -300.
	/// </summary>
	void _ClampToWindow()
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		Vector3 pos = rectTransform.localPosition;
		
		Vector3 minPosition = transform.parent.GetComponent<RectTransform>().rect.min - rectTransform.rect.min;
		Vector3 maxPosition = transform.parent.GetComponent<RectTransform>().rect.max - rectTransform.rect.max;

		pos.x = Mathf.Clamp(rectTransform.localPosition.x, minPosition.x, maxPosition.x);
		pos.y = Mathf.Clamp(rectTransform.localPosition.y, minPosition.y, maxPosition.y);
		
		rectTransform.localPosition = pos;
	}

	public void Show(VSGenericSource source, Vector2 position) {
		gameObject.SetActive(true);
		inShown = true;
		GetComponent<VSGenericInfo_MainPanel>().Show(source);

		Vector2 local;
		// A null camera here converts the point as for a screen-space overlay canvas.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), position, null, out local);

		RectTransform trans = transform.parent.GetComponent<RectTransform>();
		RectTransform rect = GetComponent<RectTransform>();

		rect.localPosition = local;

		_ClampToWindow();

		// Stopping any running tween first keeps an earlier tween's oncomplete from enabling close
		// before the new 0.25 s delay ends.
		enableClose = false;

		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f, 
			"time", 0.25f, 
			"ignoretimescale", true,
			"onupdate", "_OnUpdate", 
			"oncomplete", "_EnableClose"
		));
	}

	void _OnUpdate(float v) {

	}

	void _EnableClose() {
		enableClose = true;
	}
}
