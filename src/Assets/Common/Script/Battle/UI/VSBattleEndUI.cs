/*
 * Battle result screen. ShowWin and ShowLose activate the matching panel, and OnClickReturn loads
 * the "VSMainMenu" scene. Init looks up a mission and fills the quest title and three quest lines,
 * finding the text objects by hierarchy path under "MessageBoxVSQuest".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class VSBattleEndUI : MonoBehaviour
{
    public GameObject uiWin;
    public GameObject uiLose;
    

    void Init(int missionId) {

        VSMissionData.Mission mission = VSMissionDefine.missionData.Get(missionId);
        uiWin.SetActive(false);
        uiLose.SetActive(false);

        // GameObject.Find searches by path, so these object names must match the scene hierarchy
        // exactly.
        GameObject.Find("MessageBoxVSQuest/Title").GetComponent<AlralioTextLocalize>().Refresh(missionId.ToString());
        GameObject.Find("MessageBoxVSQuest/Panel/WinText1").GetComponent<AlralioTextLocalize>().Set(0, "QuestType", mission.quest.quest1.ToString(), mission.quest.questParam1.ToString());
        GameObject.Find("MessageBoxVSQuest/Panel/WinText2").GetComponent<AlralioTextLocalize>().Set(0, "QuestType", mission.quest.quest2.ToString(), mission.quest.questParam2.ToString());
        GameObject.Find("MessageBoxVSQuest/Panel/WinText3").GetComponent<AlralioTextLocalize>().Set(0, "QuestType", mission.quest.quest3.ToString(), mission.quest.questParam3.ToString());
        uiWin.SetActive(true);
        uiLose.SetActive(true);
    }

    public void ShowWin(int missionId, bool[] questComplete)   {
        uiWin.SetActive(true);
    }

    public void ShowLose()     {
        uiLose.SetActive(true);
    }

    public void OnClickReturn() {
        SceneManager.LoadScene("VSMainMenu");
    }


    void Start()    {
    }

    void Update()    {
    }
}
