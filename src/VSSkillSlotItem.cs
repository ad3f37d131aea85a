/*
 * Shows one skill's icon from Resources under GUI/SkillIcon/ and keeps its name. Init centres it
 * in its parent and subscribes it to skill changes. Set stores the name, loads the icon and
 * broadcasts the name to every skill-change listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSSkillSlotItem : MonoBehaviour
{
    public Image imageIcon;

    [HideInInspector]
    public bool isPlayer0;
    [HideInInspector]
    public string skillName;

    public void Init(bool isPlayer0)
    {
        this.isPlayer0 = isPlayer0;
        // Centres the item in its slot before anything is shown.
        transform.localPosition = Vector3.zero;
        VSFleetUIEvent.onSkillChange += OnSkillChange;
        _SetState();
    }

    public void Set(string skillName)
    {
        this.skillName = skillName;
        var path = "GUI/SkillIcon/" + skillName;
        imageIcon.sprite = Resources.Load<Sprite>(path);
        _SetState();

        // Every Set announces the skill, so listeners update whether the change came from Init or
        // from a drop.
        VSFleetUIEvent.onSkillChange(skillName);
    }

    private void _SetState()
    {
    }

    public void OnSkillChange(string name)
    {

    }
}
