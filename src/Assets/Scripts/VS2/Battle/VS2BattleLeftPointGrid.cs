/*
 * Keeps one active child per player-0 building point, cloning the first child as a template when
 * more are needed and hiding the extras.
 */
using UnityEngine;

class VS2BattleLeftPointGrid : MonoBehaviour {
    /// <summary>
    /// Last point count shown; starting at 1 means nothing is rebuilt until the count differs from
    /// 1.
    /// </summary>
    int curCount = 1;

	void Update()
    {
        if(VS2BattleMain.instance.player0Building != null && VS2BattleMain.instance.player0Building.point != curCount)
        {            
	        int i = 0; 
            // Clones child 0, so the grid must start with at least one child.
            while(this.transform.childCount < VS2BattleMain.instance.player0Building.point)
            {
                GameObject go = (GameObject)GameObject.Instantiate(this.transform.GetChild(0).gameObject);
                go.transform.parent = this.transform;
            }
	        for(; i < VS2BattleMain.instance.player0Building.point; i ++)
            {
                if(!this.transform.GetChild(i).gameObject.activeSelf)
                {
                    this.transform.GetChild(i).gameObject.SetActive(true);
                }
	        }
	        // Continues from the point count and hides the children beyond it, e.g. 3 points with
	        // 5 children hides children 3 and 4.
	        for(; i < this.transform.childCount; i ++)
            {
                if(this.transform.GetChild(i).gameObject.activeSelf)
                {
                    this.transform.GetChild(i).gameObject.SetActive(false);
                }
	        }
            curCount = VS2BattleMain.instance.player0Building.point;
        }
	}
}
