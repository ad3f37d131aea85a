/*
 * Shows one active child per skill point of player 0's building, cloning the first child when more
 * are needed and deactivating the extras, and does this only when the count differs from curCount.
 * With 3 points and 2 children, one clone is added and children 0 to 2 are active.
 */
using UnityEngine;
using UnityEngine.UI;

class VS2BattleSkillPointGrid : MonoBehaviour
{
	int curCount = 1;

	private void Update()
	{
		if (VS2BattleMain.instance.player0Building != null && VS2BattleMain.instance.player0Building.skillPoint != curCount)
		{
			int i = 0;
			while (transform.childCount < VS2BattleMain.instance.player0Building.skillPoint)
			{
				GameObject go = GameObject.Instantiate(transform.GetChild(0).gameObject);
				go.transform.SetParent(transform);
			}
			for (; i < VS2BattleMain.instance.player0Building.skillPoint; i++)
			{
				if (!transform.GetChild(i).gameObject.activeSelf)
				{
					transform.GetChild(i).gameObject.SetActive(true);
				}
			}
			for (; i < transform.childCount; i++)
			{
				if (transform.GetChild(i).gameObject.activeSelf)
				{
					transform.GetChild(i).gameObject.SetActive(false);
				}
			}

			curCount = VS2BattleMain.instance.player0Building.skillPoint;
		}
	}
}
