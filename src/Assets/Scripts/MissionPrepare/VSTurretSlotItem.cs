/*
 * Shows a turret's icon inside a slot and keeps the name for the slot's press handler. Set loads
 * the icon from Resources/GUI/TurretIcon by name and then raises the turret-change event to every
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSTurretSlotItem : MonoBehaviour
{
    public Image imageIcon;

    [HideInInspector]
    public bool isPlayer0;
    [HideInInspector]
    public string turretName;

    public void Init(bool isPlayer0)
    {
        this.isPlayer0 = isPlayer0;
        // Centres the item in its parent slot.
        transform.localPosition = Vector3.zero;

        // 事件绑定
        VSFleetUIEvent.onTurretChange += OnTurretChange;
        _SetState();
    }

    public void Set(string turretName)
    {
        this.turretName = turretName;
        string path = "GUI/TurretIcon/" + turretName;
        imageIcon.sprite = Resources.Load<Sprite>(path);
        _SetState();

        VSFleetUIEvent.onTurretChange(turretName);
    }

    private void _SetState()
    {
    }
    #region Event-Callback
    public void OnTurretChange(string name)
    {
    }
    #endregion
}
