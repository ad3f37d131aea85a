/*
 * Debug button that passes the enemy base, unitBase[1], to VS2BattleMain.BaseDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

class VS2BattleTestWin : MonoBehaviour
{
	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void OnClick()
	{
		VS2BattleMain.instance.BaseDestroy(VS2BattleMain.instance.unitBase[1]);
	}
}
