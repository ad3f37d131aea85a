/*
 * Drives the battle HUD: Awake publishes the static instance that the buttons call back into, Init
 * binds the unit and skill buttons to the player's building and hides the channel areas, and
 * Update polls VS2BattleMain.instance every frame for base health, the clock and the enemy AI
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

class VS2BattlePlayUI : MonoBehaviour
{
	public static VS2BattlePlayUI instance;

	// Controls
	public VSBattleEndUI battleEndUI;
	public Image imageMyHpBar, imageEnemyHpBar;
	public Image imageMyHpBarShadow, imageEnemyHpBarShadow;
	public Text textTime;
	public Text textQuestInfo;

	public VS2BattleUnitButton[] buttonUnits;
	public VS2BattleSkillButton buttonSkill;
	public VS2ChannelArea[] channelAreas;
	public Text textAnalysis;

	private VS2PlayerBuilding player0Building;
	private float myHpBarShadowTimer = 0.2f;
	private float enemyHpBarShadowTimer = 0.2f;

	public void Init(VS2PlayerBuilding building, BaseSkill skill)
	{
		for (int i = 0; i < buttonUnits.Length; i++)
			buttonUnits[i].Init(building, i, 1);
		player0Building = building;
		buttonSkill.Init(building, skill, 1);

		for (int i = 0; i < channelAreas.Length; i++)
		{
			channelAreas[i].channelIdx = i;
			channelAreas[i].Hide();
		}
		imageMyHpBar.fillAmount = 1;
		imageEnemyHpBar.fillAmount = 1;
		imageMyHpBarShadow.fillAmount = 1;
		imageEnemyHpBarShadow.fillAmount = 1;
	}

	public void ShowChannelAreas()
	{
		for (int i = 0; i < channelAreas.Length; i++)
			channelAreas[i].Show();
	}

	public void HideChannelAreas()
	{
		for (int i = 0; i < channelAreas.Length; i++)
			channelAreas[i].Hide();
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void Update()
	{
		// A destroyed base tests false, so its bar keeps its last fill; the float cast avoids
		// integer division.
		if (VS2BattleMain.instance.unitBase[0])
			imageMyHpBar.fillAmount = (float)VS2BattleMain.instance.unitBase[0].curHp / VS2BattleMain.instance.unitBase[0].hp;
		if (VS2BattleMain.instance.unitBase[1])
			imageEnemyHpBar.fillAmount = (float)VS2BattleMain.instance.unitBase[1].curHp / VS2BattleMain.instance.unitBase[1].hp;

		// The timer text pulses when 60 or fewer whole seconds remain: gameTime 180 with gameTimer
		// 125.7 gives 55.
		if (VS2BattleMain.instance.gameTime - (int)VS2BattleMain.instance.gameTimer <= 60)
		{
			// One red-yellow-red cycle lasts 0.4 seconds.
			float percent = Mathf.PingPong(Time.time, 0.2f) / 0.2f;
			textTime.color = Color.Lerp(Color.red, Color.yellow, percent);
		}
		else
		{
			textTime.color = Color.cyan;
		}
		// Seconds are not padded, so 65 shows as "1:5".
		textTime.text = ((int)VS2BattleMain.instance.gameTimer / 60).ToString() + ":" + ((int)VS2BattleMain.instance.gameTimer % 60).ToString();

		if (textAnalysis.gameObject.activeSelf)
		{
			textAnalysis.text = VS2BattleMain.instance.enemyAi.ToText();
		}
	}

	/// <summary>
	/// A pressing unit button calls this so that only it keeps a pending selection.
	/// </summary>
	public void ClearState(VS2BattleUnitButton exclude)
	{
		for (int i = 0; i < buttonUnits.Length; i++)
		{
			if (exclude != buttonUnits[i])
			{
				buttonUnits[i].ClearState();
			}
		}
	}
}
