/*
 * Runs the battle tutorial as a state machine advanced once per OnUpdate through building units,
 * casting a skill, picking up an item and capturing a channel, then ends the battle and returns to
 * the main menu. The public VS2UnitCreated, VSBaseSkillCast and VSItemGet callbacks only raise
 * counters, and OnUpdate compares those counters with each step's goal. VSItemDrop both places the
 * item hint and moves the state forward. OnStart must run before OnUpdate because it fetches the
 * hint objects that OnUpdate toggles. A coroutine spawns enemies alongside all of this until the
 * game stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

class METutorial : MissionEvent
{
    bool genInAll;
    int count1;
    int count2;
    int maxWave;
    int curWave;
    VSPlayerUnitInfo info1 = new VSPlayerUnitInfo();
    VSPlayerUnitInfo info2 = new VSPlayerUnitInfo();
    int genChl = -1;

    protected float interval = 30f;
    protected float delay = 10f;
    bool showMsg = true;

    int _unitBuildCount;   //建造单位的数量
    int _skillUseCount;    //使用技能的数量
    int _itemGetCount;     //获取道具的数量
    /// <summary>
    /// Tutorial step, 0 to 12; steps 1, 4, 8, 10, 11 and 12 are timed pauses, and 13 matches no
    /// branch, so OnUpdate does nothing further.
    /// </summary>
    int _state;
    /// <summary>
    /// Countdown in seconds for the timed steps; it is set when the step before ends and reduced by
    /// Time.deltaTime each update.
    /// </summary>
    float _timer;

    /// <summary>
    /// Hint objects under PanelTutorial, shown only while the build step (0) or the skill step (3)
    /// is waiting.
    /// </summary>
    GameObject hitsUnitBuild;
    GameObject hitsSkillCast;

    public void VS2UnitCreated(Unit unit, int way)
    {
        _unitBuildCount ++;
    }

    public void VSBaseSkillCast(BaseSkill skill)
    {
        _skillUseCount++;
    }

    public void VSItemDrop(Vector3 worldPosition)
    {
        // Accepts step 5 as well as step 6, because step 5 arms the dropper and moves to 6 in the
        // same update.
        if(_state == 6 || _state == 5)
        {
            GameObject go = VS2BattleMain.instance.uiTutorial;
            Transform tran = go.transform.Find("Item");
            if( tran != null)
            {
                // Converts the world point through the tk2d camera to a screen point, then into
                // the local space of the hint's parent rect, so the "Item" hint is placed over the
                // dropped item.
                Vector3 screenPos =  tk2dCamera.Instance.GetComponent<Camera>().WorldToScreenPoint(worldPosition); 
                Vector2 localPos;
                // The null camera argument treats the screen point as belonging to an overlay
                // canvas.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(tran.parent.GetComponent<RectTransform>(), screenPos, null, out localPos);
                tran.GetComponent<RectTransform>().localPosition = localPos;
            }

            ShowTutorial(VSDialogCondition.BattleTutorialItem);
            // Moving to step 7 lets OnUpdate start checking _itemGetCount; without a drop the
            // tutorial stays at step 6.
            _state = 7;
        }
    }

    public void VSItemGet(VSItemType type)
    {
        _itemGetCount ++;
    }

    public override void OnStart(VSMissionData.Mission mission, string paramStr)
    {
        // The coroutine runs on the battle main instance, so it keeps going on its own after
        // OnStart returns.
        VS2BattleMain.instance.StartCoroutine(GenWave());

        // GameObject.Find only returns active objects, so PanelTutorial must be active at this
        // point.
        GameObject hitsRoot = GameObject.Find("PanelTutorial");
        hitsUnitBuild = hitsRoot.transform.Find("Hits_UnitBuild").gameObject;
        hitsSkillCast = hitsRoot.transform.Find("Hits_Skill").gameObject;
    }

    IEnumerator GenWave()
    {
        VSPlayerUnitInfo info1 = new VSPlayerUnitInfo() 
        { 
            name = "Alien_Fighter",
            level = 1, 
            star = 0 
        };

        // Enemies start 6 seconds after the battle starts.
        yield return new WaitForSeconds(6);

        while(true)
        {
            // The stop flag is only read at the top of each loop, so up to 6 seconds can pass
            // before spawning ends.
            if (VS2BattleMain.instance.isGameStop)
            {
                break;
            }

            if(_state == 3)
            {
                // While the player is asked to cast a skill, five fighters go down channel 1 as
                // targets.
                for(int i = 0; i < 5; i ++)
                {
                    VS2BattleMain.instance.CreateUnitEnemy1(info1, 1, 25);
                }
                yield return new WaitForSeconds(6);
            }
            else 
            {
                // Random.Range with ints excludes the upper bound, so this spawns 1 or 2 fighters
                // on channel 0, 1 or 2.
                int count = Random.Range(1, 3);
                for(int i = 0; i < count; i ++)
                {
                    VS2BattleMain.instance.CreateUnitEnemy1(info1, Random.Range(0, 3), 25);
                }
                yield return new WaitForSeconds(6);
            }
        }
    }

    public override void OnUpdate()
    {
        VS2BattleMain main = VS2BattleMain.instance;
        if(_state == 0)
        {
            if(!hitsUnitBuild.gameObject.activeSelf)
            {
                hitsUnitBuild.gameObject.SetActive(true);
            }
            // Progress text is appended on each update while a step is active.
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Build", _unitBuildCount);
            // Example: the fifth built unit moves the step to 1, which waits 1 second before the
            // skill step.
            if(_unitBuildCount >= 5)
            {
                _state ++;
                _timer = 1;
            }
        }
        else if(_state == 1)
        {
            if(hitsUnitBuild.gameObject.activeSelf)
            {
                hitsUnitBuild.gameObject.SetActive(false);
            }
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Build", _unitBuildCount);
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                _state ++;
            }
        }
        else if(_state == 2)
        {
            // Raises the building's skill points to the skill's cost so the next step can be done
            // at once.
            if(main.player0Building.skillPoint < main.player0Skill.skillPoint)
            {
                main.player0Building.skillPoint = main.player0Skill.skillPoint;   //技能点给满级，方便下一步施放技能
            }
            ShowTutorial(VSDialogCondition.BattleTutorialSkill);
            _state ++;
        }
        else if(_state == 3)
        {
            if(!hitsSkillCast.gameObject.activeSelf)
            {
                hitsSkillCast.gameObject.SetActive(true);
            }
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Skill", _skillUseCount);
            if (_skillUseCount >= 1)
            {
                _state ++;
                _timer = 4.25f;
            }
        }
        else if(_state == 4)
        {
            if(hitsSkillCast.gameObject.activeSelf)
            {
                hitsSkillCast.gameObject.SetActive(false);
            }
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Skill", _skillUseCount);
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                _state ++;
            }
        }
        else if(_state == 5)
        {
            // Arms the item dropper to release a Missiles item right away; VSItemDrop reacts when
            // it lands.
            VSItemDropper.start = true;
            VSItemDropper.dropNext = 0;
            VSItemDropper.typeSpecified = VSItemType.Missiles;
            ShowTutorial(VSDialogCondition.BattleTutorialItemStart);
            _state ++;
        }
        else if(_state == 6)
        {
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Item", _itemGetCount);
        }
        else if(_state == 7)
        {
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Item", _itemGetCount);
            if(_itemGetCount >= 1)
            {
                _state ++;
                _timer = 3.5f;
            }
        }
        else if(_state == 8)
        {
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Item", _itemGetCount);
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                _state ++;
            }
        }
        else if(_state == 9)
        {
            ShowTutorial(VSDialogCondition.BattleTutorialChannel);
            _timer = 5;
            _state ++;

            // Channel capture starts only here, so channels stay inert during the earlier steps.
            foreach(VS2ChannelCapture chl in VS2BattleMain.instance.channelCaptures)
            {
                chl.start = true;
            }
        }
        else if(_state == 10)
        {
            int player0Count = 0;
            foreach (VS2ChannelCapture chl in VS2BattleMain.instance.channelCaptures)
            {
                if(chl.curOwn == VS2UnitOwn.Player0)
                    player0Count ++;
            }
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Channel", player0Count);
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                _timer = 1;
                _state ++;
            }
        }
        else if(_state == 11)
        {
            int player0Count = 0;
            foreach (VS2ChannelCapture chl in VS2BattleMain.instance.channelCaptures)
            {
                if(chl.curOwn == VS2UnitOwn.Player0)
                    player0Count ++;
            }
            VS2BattleMain.instance.uiPlay.textQuestInfo.text += AlralioLocalization.FormatScene("TutorialQuest_Channel", player0Count);
            _timer -= Time.deltaTime;
            // Step 11 waits at least 1 second and then until the player owns at least one channel.
            if(_timer <= 0 && player0Count >= 1)
            {
                _timer = 0.75f;
                _state ++;
            }
        }
        else if(_state == 12)
        {
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {                
                _state ++;
                // The tutorial flags are cleared and saved before the closing dialog is shown, so
                // the tutorial is not offered again even if the player never presses OK.
                VSConfig.tutorialBattle = false;
                VSGameSetting.instance.firstPlay = false;
                VSGameSetting.Save();

                VSDialogStage dialogStage = VSDialog.Find(VSDialogCondition.BattleTutorialOver);
                // If no closing dialog stage is found, no scene is loaded and the battle stays in
                // step 13.
                if (dialogStage != null)
                {
                    Dictionary<MB, MBCallback> dict = new Dictionary<MB, MBCallback>();
                    dict.Add(MB.Ok, () => {
                        VS2BattleMain.instance.uiLoading.SetActive(true);
                        SceneManager.LoadScene("VSMainMenu");
                    });
                    GameObject go = ModalDialogCtrl.instance.Show("MessageBoxVSDialog", dict, true);
                    VSMsgBoxDialog dialog = go.GetComponent<VSMsgBoxDialog>();
                    dialog.Init(dialogStage, VS2BattleMain.instance.uiTutorial);
                }
            }
        }
    }

    public void ShowTutorial(VSDialogCondition condition)
    {
        VS2BattleMain main = VS2BattleMain.instance;
        // Shows the dialog for the condition with no button callbacks; a missing stage shows
        // nothing and the caller still advances its step.
        VSDialogStage dialogStage = VSDialog.Find(condition);
        if (dialogStage != null)
        {
            GameObject go = ModalDialogCtrl.instance.Show("MessageBoxVSDialog", null, true);
            VSMsgBoxDialog dialog = go.GetComponent<VSMsgBoxDialog>();
            dialog.Init(dialogStage, main.uiTutorial);
        }
    }
}
