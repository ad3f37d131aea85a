/*
 * Shows the icon of the selected turret and lets the player drag it onto the fleet layout. Every
 * pointer and drag handler first refuses the enemy-side view, the turret already in use, and
 * turrets that aren't owned. Beginning a drag moves the button under uiRoot, stops it from
 * blocking raycasts, and tells the fleet info panel that a turret drag has started. During the
 * drag the button follows the pointer, clamped to uiRoot's rect. Ending the drag restores the
 * original parent and position and notifies the panel. Init must be called first to record the
 * home parent and position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VSTurretShowButton : MonoBehaviour,
    IPointerDownHandler,IPointerUpHandler,IBeginDragHandler,IEndDragHandler,IDragHandler
{
    public Image imageIcon;
    public Image imageHighlight;
    public Image imageLight;
    [HideInInspector]
    public string unitName;
    private float value;
    private Transform uiRoot;
    private Transform orignParent;
    /// <summary>
    /// Home parent and local position, recorded in Init and restored after every drag.
    /// </summary>
    private Vector2 orignLocalPos;

    public void Init(Transform uiRoot)
    {
        VSFleetUIEvent.onTurretChange += OnTurretChange;
        this.uiRoot = uiRoot;
        orignParent = transform.parent;
        orignLocalPos = transform.localPosition;
    }

    private void _SetState()
    {
        // The icon is loaded from Resources at GUI/TurretIcon/ followed by the turret name.
        string resIconPath = "GUI/TurretIcon/" + unitName;
        imageIcon.sprite = Resources.Load<Sprite>(resIconPath);
    }

    public void OnTurretChange(string name)
    {
        unitName = name;
        _SetState();
    }

    public void OnDrag(PointerEventData data)
    {
        if(!VSFleetUIEvent.curIsPlayer0)
        {
            // Setting dragging to false cancels the drag when this turret can't be moved.
            data.dragging = false;
            return;
        }
        if(VSWorldData.playerFleet.turretInUse == unitName)
        {
            data.dragging = false;
            return;
        }
        if(!VSWorldData.playerFleet.HasTurret(unitName))
        {
            data.dragging = false;
            return;
        }

        RectTransform rt = GetComponent<RectTransform>();
        // The pointer delta, in screen pixels, is added directly to the local position.
        rt.localPosition += (Vector3)data.delta;

        // Keeps the button drawn above its siblings while it moves.
        transform.SetAsLastSibling();
        _ClampToWindow();
    }

    public void OnEndDrag(PointerEventData data)
    {
        EndDrop();
    }

    public void EndDrop()
    {
        // Restores the home parent and position, makes the button hit-testable again, and tells
        // the fleet panel that the turret drag is over.
        transform.SetParent(orignParent);
        transform.localPosition = orignLocalPos;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        VSMissionPrepareMain.instance.panelFleetInfo.EndDrag(VSFleetInfo.ItemType.Turret);
        VSAudioPlayer.PlayOneShot(VSAudio.UIUnitUse);
    }

    public void OnBeginDrag(PointerEventData data)
    {
        if(!VSFleetUIEvent.curIsPlayer0)
        {
            data.dragging = false;
            return;
        }
        if(VSWorldData.playerFleet.turretInUse == unitName)
        {
            data.dragging = false;
            return;
        }
        if(!VSWorldData.playerFleet.HasTurret(unitName))
        {
            data.dragging = false;
            return;
        }

        transform.SetParent(uiRoot);
        transform.SetAsLastSibling();
        // Raycasts pass through the dragged button, so drop targets underneath can receive the
        // pointer.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        VSMissionPrepareMain.instance.panelFleetInfo.StartDrag(VSFleetInfo.ItemType.Turret);
    }

    public void OnPointerUp(PointerEventData data)
    {

    }

    public void OnPointerDown(PointerEventData data)
    {
        if(!VSFleetUIEvent.curIsPlayer0)
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIError);
            return;
        }

        if(VSWorldData.playerFleet.turretInUse == unitName)
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIError);
            return;
        }
        if(!VSWorldData.playerFleet.HasTurret(unitName))
        {
            VSAudioPlayer.PlayOneShot(VSAudio.UIError);
            return;
        }

        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
    }

    private void _OnUpdate(float v)
    {
        value = v;
        imageHighlight.color = VSUtils.Alpha(imageHighlight.color, v);
    }

    private void _ClampToWindow()
    {
        RectTransform rt = GetComponent<RectTransform>();

        Vector3 pos = rt.localPosition;

        // The allowed range is the root rect minus the button's own extents. For example, a root
        // spanning x from -540 to 540 and a button spanning -50 to 50 allow x from -490 to 490,
        // keeping the whole button inside.
        Vector3 minPos = uiRoot.GetComponent<RectTransform>().rect.min - rt.rect.min;
        Vector3 maxPos = uiRoot.GetComponent<RectTransform>().rect.max - rt.rect.max;

        pos.x = Mathf.Clamp(rt.localPosition.x, minPos.x, maxPos.x);
        pos.y = Mathf.Clamp(rt.localPosition.y, minPos.y, maxPos.y);

        rt.localPosition = pos;
    }
}
