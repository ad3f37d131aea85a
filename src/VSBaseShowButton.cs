/*
 * Swaps its icon to the GUI/UnitIcon/ sprite named by each base-change broadcast, once Init has
 * subscribed it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSBaseShowButton : MonoBehaviour
{
    public Image imageIcon;

    public void Init()
    {
        VSFleetUIEvent.onBaseChange += OnBaseChange;
    }

    public void OnBaseChange(string name)
    {
        string path = "GUI/UnitIcon/" + name;
        imageIcon.sprite = Resources.Load<Sprite>(path);
    }
}
