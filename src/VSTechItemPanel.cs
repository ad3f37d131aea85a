/*
 * Holds the tech type given to Init and refreshes through _Set. Its serialized fields reference
 * the icon, name, cost, description, level text and level-up button set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSTechItemPanel : MonoBehaviour
{
    public Image imageTechIcon;
    public Text textTechName;
    public Text textTechCost;
    public Text textTechDesc;
    public Text textLevel;
    public Button buttonLevelUp;

    private VSTechType techType;
    	
    public void Init(VSTechType techType)
    {
        this.techType = techType;
        _Set();
    }
    private void _Set()
    {
    }
    void Start ()
    {
	
	}

    void Update ()
    {
	
	}

    public void OnClickBuy()
    {

    }
}
