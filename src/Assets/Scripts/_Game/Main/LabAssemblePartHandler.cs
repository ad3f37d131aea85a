/*
 * Shows a part's star rating by switching five star images under LevelPanel on or off, and when
 * clicked reports its part to LabMain as the selected part.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabAssembledPartHanler : MonoBehaviour {

    public Part part;

    #region 显示部件背包的的星级
    /// <summary>
    /// Only the argument sets the stars; the part field is what OnClick reports. Star images are
    /// looked up by path on every call.
    /// </summary>
    public void UpdateState(Part part)
    {
        GameObject obj = gameObject;
        
        Image[] stars = new Image[5] { obj.transform.Find("LevelPanel/Star1").GetComponent<Image>(), obj.transform.Find("LevelPanel/Star2").GetComponent<Image>(), obj.transform.Find("LevelPanel/Star3").GetComponent<Image>(), obj.transform.Find("LevelPanel/Star4").GetComponent<Image>(), obj.transform.Find("LevelPanel/Star5").GetComponent<Image>() };
        
        int p = 0;
        // The first loop shows Star1 up to the star count and the second hides the rest. For
        // example, star 3 shows Star1–Star3 and hides Star4–Star5; star is expected in 0..5.
        for (p = 0; p < part.star; p++)
            stars[p].gameObject.SetActive(true);
        for (; p < 5; p++)
            stars[p].gameObject.SetActive(false);
    }
    #endregion

    void Awake () {
		
	}

    public void OnClick()
    {
        LabMain.instance.SetPartSelected(part.gameObject, null, this);
    }
}
