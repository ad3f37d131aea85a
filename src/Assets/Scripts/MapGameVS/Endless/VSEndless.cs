/*
 * Runs the endless-mode lobby scene and keeps a formation of mission ships flying across it. Awake
 * sets up shared systems, plus ads for non-VIP players, and Start shows a one-time intro dialog.
 * BuildUnit spawns three or four units near x 1600 and records a matching destination near x -1600
 * for each. Update steers every unit toward its destination each frame. Once all units have
 * arrived, it destroys them and builds a new formation, so the flyby repeats.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using static VSMissionData;

public class VSEndless : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is only non-null while this scene object
    /// exists.
    /// </summary>
    public static VSEndless instance;

    public GameObject loadingShow;

    /// <summary>
    /// Parallel lists: _unitsDest[i] is the target of _units[i], so both must be added to and
    /// cleared together.
    /// </summary>
    private List<Unit> _units = new List<Unit>();
    private List<Vector3> _unitsDest = new List<Vector3>();

    public void OnClickStartGame()
    {
        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1);
        VSLoadingPanel.Load("VSFleet");
    }

    void Awake()
    {
        instance = this;
        AlralioNetworkTime.Init();
        AlralioLocalization.sceneName = SceneManager.GetActiveScene().name;
        Common.gameState = GameState.Endless;
        Common.Init();

        VSAudioPlayer.Init();

        // VIP players skip ad setup entirely, including rewarded-video preparation.
        if (!VSWorldData.playerInfo.isVip)
        {
            AlralioAppTool.AutoAdsInit();
            AlralioAppTool.AutoAdsPrepareRewardedVideo();
        }

        VSShop.Init();
        AlralioFontLocalizeMgr.Init();
    }

    private void Start()
    {
        loadingShow.SetActive(false);

        VSAudioPlayer.PlayBGM(5, true);

        BuildUnit();

        if (VSWorldData.endless.isFirstIn)
        {
            VSDialogStage vSDialogStage = VSDialog.Find(VSDialogCondition.EndlessStart, -1);
            if (vSDialogStage != null)
            {
                GameObject playAnim = ModalDialogCtrl.instance.Show("MessageBoxVSDialog");
                playAnim.GetComponent<VSMsgBoxDialog>().Init(vSDialogStage, null);
            }
            // The flag is cleared and saved even when no dialog is found, so the lookup runs only
            // on the first visit.
            VSWorldData.endless.isFirstIn = false;
            VSWorldData.endless.Save();
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void OnClickReturn()
    {
        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1);
        VSConfig.isEndlessMode = false;
        VSLoadingPanel.Load("VSMainMenu");
    }

    private void Update()
    {
        VSWorldData.playerInfo.TimeCheck();
        VSWorldData.playerInfo.Refresh();

        // With an empty unit list this stays true, so the block below immediately builds a
        // formation.
        bool all = true;
        for (int i = 0; i < _units.Count; i++)
        {
            _units[i].GetMainFrame().flameCtrl.Start(0);
            _units[i].MoveTo(_unitsDest[i]);
            // Units fly leftward, so a unit counts as arrived once x is at most dest.x + 0.1; for
            // a destination of -1600 that is x <= -1599.9.
            if (_units[i].transform.position.x > _unitsDest[i].x + 0.1f)
            {
                all = false;
            }
        }
        if (all)
        {
            for (int i = 0; i < _units.Count; i++)
            {
                Destroy(_units[i].gameObject);
            }
            _units.Clear();
            _unitsDest.Clear();
            BuildUnit();
        }
    }

    internal void BuildUnit()
    {
        // type is 0 to 2 below, so mission.units needs at least three entries.
        Mission mission = VSWorldData.endless.mission;
        int yBase = 410;
        // Index 0 is the starting x on the right and index 1 is the destination x on the left.
        int[] xBase = new int[2] { 1600, -1600 };

        //隨機舰型（0,1,2）
        int type = Random.Range(0, 3);

        //隨機陣型(0,1)
        if (Random.Range(0, 2) == 0)
        {
            //陣型0
            Vector3[] offsets = new Vector3[3]{Vector3.zero,
                                               AlralioMath.AngleToDir(45) * 200,
                                               AlralioMath.AngleToDir(-45) * 200 };
            // Formation 0 has a leader plus two wingmen offset 200 units along the +45 and -45
            // angle directions.
            for (int i = 0; i < offsets.Length; i++)
            {
                var unit = UnitManager.CreateSimpleUnit(true, mission.units[type].name, 1, 0, mission.faction);
                unit.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
                unit.transform.position = new Vector3(xBase[0], yBase, 0) + offsets[i];
                unit.transform.up = Vector3.up;
                // Units fly at 80% of their normal speed and, below, are tinted to 60% grey.
                unit.engine.moveSpeed *= 0.8f;
                unit.GetMainFrame().flameCtrl.Start(0);
                unit.GetComponent<tk2dSprite>().color = new Color(0.6f, 0.6f, 0.6f, 1f);

                _units.Add(unit);
                // The destination reuses the same offset, so the formation keeps its shape; its z
                // is 1 while the start z is 0.
                _unitsDest.Add(new Vector3(xBase[1], yBase, 1f) + offsets[i]);
            }
        }
        else
        {
            //陣型1
            Vector3[] offsets = new Vector3[4]{Vector3.zero,
                                               AlralioMath.AngleToDir(Random.Range(40,80)) * 250,
                                               AlralioMath.AngleToDir(Random.Range(190,260)) * 250,
                                               AlralioMath.AngleToDir(Random.Range(-40,-80)) * 250 };
            // Formation 1 has four units, three of them at random angles and 250 units away,
            // re-rolled on each build.
            for (int i = 0; i < offsets.Length; i++)
            {
                var unit = UnitManager.CreateSimpleUnit(true, mission.units[type].name, 1, 0, mission.faction);
                unit.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
                unit.transform.position = new Vector3(xBase[0], yBase, 0) + offsets[i];
                unit.transform.up = Vector3.up;
                unit.engine.moveSpeed *= 0.8f;
                unit.GetMainFrame().flameCtrl.Start(0);
                unit.GetComponent<tk2dSprite>().color = new Color(0.6f, 0.6f, 0.6f, 1f);

                _units.Add(unit);
                _unitsDest.Add(new Vector3(xBase[1], yBase, 1f) + offsets[i]);
            }
        }
    }
}
