/*
 * Shows the icon of the selected skill and lets the player drag it from the list onto the fleet
 * panel. Each drag callback runs the same three guards: the player side is viewed, the skill is
 * not already in use, and the fleet owns it. OnBeginDrag lifts the button under uiRoot and stops
 * it blocking raycasts. EndDrop puts it back and tells the fleet info panel the drag is over. Init
 * must run first to capture the home parent and position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VSSkillShowButton : MonoBehaviour, 
IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	/// <summary>
	/// 显示技能图标用的image组件
	/// </summary>
	public Image imageIcon;
    
    /// <summary>
	/// 画面上当前展现的技能名字
	/// </summary>
	[HideInInspector]
	public string skillName;


    /// <summary>
    /// 拖拽或者点击时需要显示或者隐藏的元素
    /// </summary>
    public Image imageHighlight;
    public Image imageLight;


	/// <summary>
	/// Last value passed to _OnUpdate.
	/// </summary>
	private float value;

    /// <summary>
    /// Canvas root the button is lifted under while dragging, plus the parent and local position
    /// that EndDrop returns it to.
    /// </summary>
    private Transform uiRoot;
    private Transform orignParent;
    private Vector2 orignLocalPos;

	public void Init(Transform uiRoot)
	{
        // 事件绑定
        VSFleetUIEvent.onSkillChange += OnSkillChange;

        this.uiRoot = uiRoot;
        this.orignParent = transform.parent;
        this.orignLocalPos = transform.localPosition;
    }
    
    /// <summary>
	/// 刷新画面，当前展现的技能名字发生变化的情况下会用到
	/// </summary>
	private void _SetState()
	{
        // 更新图标
        string path = "GUI/SkillIcon/" + skillName;
        imageIcon.sprite = Resources.Load<Sprite>(path);
    }

	#region Event-Callback
	public void OnSkillChange(string name)
	{
		skillName = name;
		_SetState();
    }

    /// <summary>
    /// 拖拽中
    /// </summary>
    /// <param name="data"></param>
	public void OnDrag(PointerEventData data)
	{
        // These are the same guards as OnBeginDrag, checked on every move. A failing guard clears
        // dragging and leaves the button where it is.
        if (VSFleetUIEvent.curIsPlayer0 == false)
        {
            data.dragging = false;
            return;
        }

        if (VSWorldData.playerFleet.skillInUse == skillName)
        {
            data.dragging = false;
            return;
        }

        if (VSWorldData.playerFleet.HasSkill(skillName) == false)
        {
            data.dragging = false;
            return;
        }

        // 拖拽中
        RectTransform rectTransform = GetComponent<RectTransform>();
        // Follows the pointer by adding this frame's delta. For example, a delta of (5,-3) moves
        // the button 5 right and 3 down. It is then drawn last so it stays on top.
        rectTransform.localPosition = rectTransform.localPosition + (Vector3)(data.delta);
        transform.SetAsLastSibling();

        // Clamping after the move keeps the whole button inside uiRoot's rect.
        _ClampToWindow();
	}

	public void OnEndDrag(PointerEventData data)
	{
        // A drag stopped by these guards ends without EndDrop, so parent, position and raycasts
        // are left as they are.
        if (VSFleetUIEvent.curIsPlayer0 == false)
        {
            return;
        }

        if (VSWorldData.playerFleet.skillInUse == skillName)
        {
            return;
        }

        if (VSWorldData.playerFleet.HasSkill(skillName) == false)
        {
            return;
        }

        EndDrop();
    }

    /// <summary>
    /// Restores the parent and position captured in Init and turns raycast blocking back on, so the
    /// button can be pressed and dragged again.
    /// </summary>
    public void EndDrop()
    {
        // 拖拽结束
        transform.SetParent(orignParent);
        transform.localPosition = orignLocalPos;

        GetComponent<CanvasGroup>().blocksRaycasts = true;
        VSMissionPrepareMain.instance.panelFleetInfo.EndDrag(VSFleetInfo.ItemType.Skill);

        VSAudioPlayer.PlayOneShot(VSAudio.UIUnitUse, 1.0f);
    }

    public void OnBeginDrag(PointerEventData data)
	{
        if (VSFleetUIEvent.curIsPlayer0 == false)
        {
            data.dragging = false;
            return;
        }

        if (VSWorldData.playerFleet.skillInUse == skillName)
        {
            data.dragging = false;
            return;
        }

        if (VSWorldData.playerFleet.HasSkill(skillName) == false)
        {
            data.dragging = false;
            return;
        }

        // 拖拽开始
        transform.SetParent(uiRoot);
        transform.SetAsLastSibling();
        // Raycasts must pass through the dragged button. Otherwise it would sit under the pointer
        // and hide the target it is dropped on.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        VSMissionPrepareMain.instance.panelFleetInfo.StartDrag(VSFleetInfo.ItemType.Skill);
	}

    public void OnPointerUp(PointerEventData data)
    {
    }

    /// <summary>
	/// 左键点击
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnPointerDown(PointerEventData data)
	{
        // A press only plays a sound: the error sound for the cases that block a drag, and the
        // click sound otherwise.
        if (VSFleetUIEvent.curIsPlayer0 == false)
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIError, 1.0f);
            return;
        }

        if (VSWorldData.playerFleet.skillInUse == skillName)
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIError, 1.0f);
            return;
        }

        if (VSWorldData.playerFleet.HasSkill(skillName) == false)
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIError, 1.0f);
            return;
        }

        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1.0f);
    }

    /// <summary>
    /// Stores a fade value and applies it as the highlight image's alpha.
    /// </summary>
    private void _OnUpdate(float v)
    {
        this.value = v;
        imageHighlight.color = imageHighlight.color.Alpha(v);
    }

    #endregion

    /// <summary>
    /// Localized positions only match while the button is parented to uiRoot, as during a drag.
    /// Example: a uiRoot rect from (-400,-300) to (400,300) and a button rect from (-50,-20) to
    /// (50,20) give x limits of [-350,350] and y limits of [-280,280].
    /// </summary>
    private void _ClampToWindow()
    {
        var rectTransform = GetComponent<RectTransform>();
        Vector3 pos = rectTransform.localPosition;

        Vector3 minPosition = uiRoot.GetComponent<RectTransform>().rect.min - rectTransform.rect.min;
        Vector3 maxPosition = uiRoot.GetComponent<RectTransform>().rect.max - rectTransform.rect.max;

        pos.x = Mathf.Clamp(rectTransform.localPosition.x, minPosition.x, maxPosition.x);
        pos.y = Mathf.Clamp(rectTransform.localPosition.y, minPosition.y, maxPosition.y);

        rectTransform.localPosition = pos;
    }
}
