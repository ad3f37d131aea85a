/*
 * Fills the endless-mode planet status panel once on Start from VSWorldData.endless: agent name,
 * level id, either the battle-lost text or enemy messages with the remaining counter, and the best
 * level.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSEndlessPlanetState : MonoBehaviour 
{
	public AlralioTextLocalize textPlanetAgentName;
	public AlralioTextLocalize textPlanetId;

	public Text textInfo;
	public AlralioTextLocalize textCounter;

	public Text textBestLabel;
	public AlralioTextLocalize textBestLevel;

	void Start () 
	{
			textPlanetAgentName.Refresh(VSWorldData.endless.plantAgentId.ToString());

		textPlanetId.Refresh(VSWorldData.endless.levelId.ToString());

		if (VSWorldData.endless.battleCounter<=0)
		{
			textInfo.text = AlralioLocalization.GetUI("BattleLose");
			textCounter.gameObject.SetActive(false);
		}
		else
		{
			textInfo.text = AlralioLocalization.GetUI("EnemyMsg");
			// enemyMsgList holds ';'-separated localization keys; blank entries are skipped and
			// each other key adds one line, so "a;;b" gives two lines.
			string[] strArr = VSWorldData.endless.enemyMsgList.Split(';');
			foreach (string str in strArr)
			{
				if (str.Trim()!=string.Empty)
				{
					textInfo.text += "\n"+ AlralioLocalization.GetUI(str);
				}
			}
			textCounter.gameObject.SetActive(true);
			textCounter.Refresh(VSWorldData.endless.battleCounter.ToString());
		}

		// With no best level above zero, both the label and the value are hidden.
		if (VSWorldData.endless.bestLevel > 0)
		{
			textBestLevel.Refresh(VSWorldData.endless.bestLevel.ToString());
		}
		else
		{
			textBestLabel.gameObject.SetActive(false);
			textBestLevel.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
	}
}
