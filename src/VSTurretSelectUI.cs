/*
 * Wires up the turret selection screen. It passes the player and enemy turret lists to the info
 * and show panels and subscribes the operation panel. It then raises the turret-change event with
 * the turret in use, so every listener starts on that turret.
 */
using UnityEngine;

public class VSTurretSelectUI : MonoBehaviour
{
    public VSTurretInfoPanel panelTurretInfo;
    public VSTurretShowPanel panelTurretShow;
    public VSTurretOperPanel panelTurretOper;

    public void Init()
    {
        panelTurretInfo.Init(VSMissionPrepareMain.instance.player0Turrets, 
            VSMissionPrepareMain.instance.enemy1Turrets);
        panelTurretOper.Init();
        panelTurretShow.Init(VSMissionPrepareMain.instance.player0Turrets, 
            VSMissionPrepareMain.instance.enemy1Turrets);

        VSFleetUIEvent.onTurretChange(VSWorldData.playerFleet.turretInUse);
    }

}
