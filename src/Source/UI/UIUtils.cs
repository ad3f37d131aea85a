/*
 * Builds list and grid entries for scrollable UI panels. Each factory loads a button prefab from
 * Resources, instantiates it under the given content object, and fills its label, quality tint,
 * icon, "New" badge and star row from either an XML element or a Part. It then grows the content's
 * RectTransform so the scroll area covers every child. Text entries finish with
 * ResizeVerticalContent and icon entries with ResizeGridContent. Both resizers count the content's
 * children, so the new object must already be parented, and both need a LayoutElement on the
 * button.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIUtils
{
    /// <summary>
    /// Creates a plain text entry labelled with the XML element's tag name, in a fixed light-blue
    /// label colour; none of the element's attributes are read.
    /// </summary>
    static public GameObject CreateItemTextButton(GameObject viewContent, XmlElement n)
    {
        GameObject buttonPrefab = Resources.Load<GameObject>("GUI/PrefabCtrl/PrefabUnitTextButton");
        GameObject obj = GameObject.Instantiate(buttonPrefab);
        obj.transform.SetParent(viewContent.transform);
        // Parenting keeps world scale by default, so under a scaled canvas the local scale would
        // change; resetting it to one keeps the prefab at its authored size.
        obj.transform.localScale = new Vector3(1, 1, 1);

        Text text = obj.transform.Find("Text").GetComponent<Text>();
        text.color = new Color(169 / 255f, 221 / 255f, 253 / 255f);
        text.text = n.Name;

        // Runs after SetParent so the child count used for the height already includes this
        // button.
        UIUtils.ResizeVerticalContent(viewContent, obj);
        return obj;
    }

    /// <summary>
    /// Produces the same entry as CreateItemTextButton: same prefab, fixed colour and tag-name
    /// label.
    /// </summary>
    static public GameObject CreatePrefabUnitTextButtonFromUnitData(GameObject viewContent, XmlElement n)
    {
        GameObject buttonPrefab = Resources.Load<GameObject>("GUI/PrefabCtrl/PrefabUnitTextButton");
        GameObject obj = GameObject.Instantiate(buttonPrefab);
        obj.transform.SetParent(viewContent.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);

        Text text = obj.transform.Find("Text").GetComponent<Text>();
        text.color = new Color(169 / 255f, 221 / 255f, 253 / 255f);
        text.text = n.Name;

        UIUtils.ResizeVerticalContent(viewContent, obj);
        return obj;
    }

    /// <summary>
    /// Part text entry from XML with all five stars switched on and the fixed label colour; quality
    /// and star attributes are not consulted, and the label is whatever Lang.Get returns for
    /// "PartName" and the tag name.
    /// </summary>
    static public GameObject CreatePartTextButtonFromPartData(GameObject viewContent, XmlElement n)
    {
        GameObject buttonPrefab = Resources.Load<GameObject>("GUI/PrefabCtrl/PartTextButton");
        GameObject obj = GameObject.Instantiate(buttonPrefab);

        Color[] partcolors = new Color[5];
        partcolors[0] = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
        partcolors[1] = new Color(0 / 255f, 255 / 255f, 0 / 255f, 255 / 255f);
        partcolors[2] = new Color(0 / 255f, 0 / 255f, 255 / 255f, 255 / 255f);
        partcolors[3] = new Color(128 / 255f, 0 / 255f, 255 / 255f, 255 / 255f);
        partcolors[4] = new Color(255 / 255f, 128 / 255f, 0 / 255f, 255 / 255f);

        obj.transform.SetParent(viewContent.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);

        Text text = obj.transform.Find("Text").GetComponent<Text>();
        text.color = new Color(169 / 255f, 221 / 255f, 253 / 255f);
        text.text = Lang.Get("PartName", n.Name);

        Image[] stars = new Image[5];
        stars[0] = obj.transform.Find("LevelPanel/Star1").GetComponent<Image>();
        stars[1] = obj.transform.Find("LevelPanel/Star2").GetComponent<Image>();
        stars[2] = obj.transform.Find("LevelPanel/Star3").GetComponent<Image>();
        stars[3] = obj.transform.Find("LevelPanel/Star4").GetComponent<Image>();
        stars[4] = obj.transform.Find("LevelPanel/Star5").GetComponent<Image>();
        // Forces every star visible whatever the prefab's defaults are.
        for (int i = 0; i < 5; i++)
        {
            stars[i].gameObject.SetActive(true);
        }

        UIUtils.ResizeVerticalContent(viewContent, obj);
        return obj;
    }

    /// <summary>
    /// Part text entry from a Part object: the label is tinted with Common.qualityColors at the
    /// part's quality index, and the star row follows part.star.
    /// </summary>
    static public GameObject CreatePartTextButton(GameObject viewContent, Part part)
    {
        GameObject buttonPrefab = Resources.Load<GameObject>("GUI/PrefabCtrl/PartTextButton");
        GameObject obj = GameObject.Instantiate(buttonPrefab);

        obj.transform.SetParent(viewContent.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);

        Color col = Common.qualityColors[part.quality];

        Text text = obj.transform.Find("Text").GetComponent<Text>();
        text.color = col;
        text.text = Lang.Get("PartName", part.name);

        Image[] stars = new Image[5];
        stars[0] = obj.transform.Find("LevelPanel/Star1").GetComponent<Image>();
        stars[1] = obj.transform.Find("LevelPanel/Star2").GetComponent<Image>();
        stars[2] = obj.transform.Find("LevelPanel/Star3").GetComponent<Image>();
        stars[3] = obj.transform.Find("LevelPanel/Star4").GetComponent<Image>();
        stars[4] = obj.transform.Find("LevelPanel/Star5").GetComponent<Image>();

        // The second loop resumes where the first stopped, so each star gets an explicit state:
        // with part.star = 3, Star1 to Star3 are shown and Star4 and Star5 hidden.
        int j = 0;
        for (j = 0; j < part.star; j++)
        {
            stars[j].gameObject.SetActive(true);
        }

        for (; j < 5; j++)
        {
            stars[j].gameObject.SetActive(false);
        }

        UIUtils.ResizeVerticalContent(viewContent, obj);
        return obj;
    }

    /// <summary>
    /// XML form of the part text entry: the label is the raw tag name without Lang.Get, and the
    /// quality and star attributes drive the colour and stars.
    /// </summary>
    static public GameObject CreatePartTextButton(GameObject viewContent, XmlElement n)
    {
        GameObject buttonPrefab = Resources.Load<GameObject>("GUI/PrefabCtrl/PartTextButton");
        GameObject obj = GameObject.Instantiate(buttonPrefab);

        Color[] partcolors = new Color[5];
        partcolors[0] = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
        partcolors[1] = new Color(0 / 255f, 255 / 255f, 0 / 255f, 255 / 255f);
        partcolors[2] = new Color(0 / 255f, 0 / 255f, 255 / 255f, 255 / 255f);
        partcolors[3] = new Color(128 / 255f, 0 / 255f, 255 / 255f, 255 / 255f);
        partcolors[4] = new Color(255 / 255f, 128 / 255f, 0 / 255f, 255 / 255f);

        obj.transform.SetParent(viewContent.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);

        // Only the attribute's presence matters, not its value, so new="false" still shows the
        // badge.
        if (n.HasAttribute("new"))
        {
            obj.transform.Find("New").gameObject.SetActive(true);
        }
        else
        {
            obj.transform.Find("New").gameObject.SetActive(false);
        }

        // quality is required: a missing or non-numeric value makes int.Parse throw.
        int nquality = int.Parse(n.GetAttribute("quality"));
        Color col = Common.qualityColors[nquality];


        Text text = obj.transform.Find("Text").GetComponent<Text>();
        text.color = col;
        text.text = n.Name;

        Image[] stars = new Image[5];
        stars[0] = obj.transform.Find("LevelPanel/Star1").GetComponent<Image>();
        stars[1] = obj.transform.Find("LevelPanel/Star2").GetComponent<Image>();
        stars[2] = obj.transform.Find("LevelPanel/Star3").GetComponent<Image>();
        stars[3] = obj.transform.Find("LevelPanel/Star4").GetComponent<Image>();
        stars[4] = obj.transform.Find("LevelPanel/Star5").GetComponent<Image>();

        // Without a star attribute, j stays 0 and the following loop hides all five stars.
        int j = 0;
        if (n.HasAttribute("star"))
        {
            int nstar = int.Parse(n.GetAttribute("star"));
            for (j = 0; j < nstar; j++)
            {
                stars[j].gameObject.SetActive(true);
            }
        }

        for (; j < 5; j++)
        {
            stars[j].gameObject.SetActive(false);
        }

        UIUtils.ResizeVerticalContent(viewContent, obj);
        return obj;
    }

    /// <summary>
    /// Sets the content height to childCount × (spacing + this button's minHeight) and keeps the
    /// width; for example, 4 children with spacing 5 and minHeight 40 give 180. Every child is
    /// assumed to share this button's height.
    /// </summary>
    static public void ResizeVerticalContent(GameObject viewContent, GameObject button)
    {
        float buttonHeight = button.GetComponent<LayoutElement>().minHeight;
        float spacing = viewContent.GetComponent<VerticalLayoutGroup>().spacing;
        viewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(viewContent.GetComponent<RectTransform>().sizeDelta.x, viewContent.transform.childCount * (spacing + buttonHeight));
    }
    /// <summary>
    /// Columns = floor(content width / button minWidth), rows = childCount / columns rounded up,
    /// height = rows × (spacing.y + minHeight). For example, width 500, minWidth 120 and 9 children
    /// give 4 columns, and 9 % 4 = 1 gives 3 rows. Horizontal cell spacing is not part of the
    /// column count.
    /// </summary>
    static public void ResizeGridContent(GameObject viewContent, GameObject button)
    {
        float buttonHeight = button.GetComponent<LayoutElement>().minHeight;
        float spacing = viewContent.GetComponent<GridLayoutGroup>().spacing.y;
        int n = (int)(viewContent.GetComponent<RectTransform>().sizeDelta.x / button.GetComponent<LayoutElement>().minWidth);
        viewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(viewContent.GetComponent<RectTransform>().sizeDelta.x, (viewContent.transform.childCount % n == 0 ? viewContent.transform.childCount / n : viewContent.transform.childCount / n + 1) * (spacing + buttonHeight));
    }

    /// <summary>
    /// Grid icon entry from XML: the sprite is looked up by the type attribute and tag name, the
    /// Quality frame is tinted by quality, and the badge and stars follow the same attribute rules
    /// as the XML text entry.
    /// </summary>
    static public GameObject CreatePartButton(GameObject viewContent, XmlElement n)
    {
        GameObject buttonPrefab = Resources.Load<GameObject>("GUI/PartButton");
        GameObject obj = GameObject.Instantiate(buttonPrefab);

        Color[] partcolors = new Color[5];
        partcolors[0] = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
        partcolors[1] = new Color(0 / 255f, 255 / 255f, 0 / 255f, 255 / 255f);
        partcolors[2] = new Color(0 / 255f, 0 / 255f, 255 / 255f, 255 / 255f);
        partcolors[3] = new Color(128 / 255f, 0 / 255f, 255 / 255f, 255 / 255f);
        partcolors[4] = new Color(255 / 255f, 128 / 255f, 0 / 255f, 255 / 255f);

        // Resources.Load returns null when no asset matches the Icon-<type>-<name> path, so the
        // Null placeholder sprite is used instead.
        Sprite s = Resources.Load<Sprite>("GUI/Icon/Part/Icon-" + n.GetAttribute("type") + "-" + n.Name);
        if (s == null)
        {
            s = Resources.Load<Sprite>("GUI/Icon/Null");
        }

        obj.transform.SetParent(viewContent.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);

        if (n.HasAttribute("new"))
        {
            obj.transform.Find("New").gameObject.SetActive(true);
        }
        else
        {
            obj.transform.Find("New").gameObject.SetActive(false);
        }

        int nquality = int.Parse(n.GetAttribute("quality"));
        Color col = Common.qualityColors[nquality];
        // Color is a struct, so this alpha change leaves Common.qualityColors untouched. Quality 0
        // makes the frame fully transparent, and any other quality shows at 0.8 alpha.
        if (nquality == 0)
        {
            col.a = 0;
        }
        else
        {
            col.a = 0.8f;
        }
        obj.transform.Find("Quality").GetComponent<Image>().color = col;
        obj.transform.Find("Quality/Icon").GetComponent<Image>().sprite = s;

        Image[] stars = new Image[5];
        stars[0] = obj.transform.Find("LevelPanel/Star1").GetComponent<Image>();
        stars[1] = obj.transform.Find("LevelPanel/Star2").GetComponent<Image>();
        stars[2] = obj.transform.Find("LevelPanel/Star3").GetComponent<Image>();
        stars[3] = obj.transform.Find("LevelPanel/Star4").GetComponent<Image>();
        stars[4] = obj.transform.Find("LevelPanel/Star5").GetComponent<Image>();

        int j = 0;
        if (n.HasAttribute("star"))
        {
            int nstar = int.Parse(n.GetAttribute("star"));
            for (j = 0; j < nstar; j++)
            {
                stars[j].gameObject.SetActive(true);
            }
        }

        for (; j < 5; j++)
        {
            stars[j].gameObject.SetActive(false);
        }

        UIUtils.ResizeGridContent(viewContent, obj);
        return obj;
    }

    /// <summary>
    /// Same grid icon entry built from a Part: the icon path uses partType.ToString() and the part
    /// name, and the New badge is left in the prefab's default state.
    /// </summary>
    static public GameObject CreatePartButton(GameObject viewContent, Part part)
    {
        GameObject buttonPrefab = Resources.Load<GameObject>("GUI/PartButton");
        GameObject obj = GameObject.Instantiate(buttonPrefab);

        Sprite s = Resources.Load<Sprite>("GUI/Icon/Part/Icon-" + part.partType.ToString() + "-" + part.name);
        if (s == null)
        {
            s = Resources.Load<Sprite>("GUI/Icon/Null");
        }

        obj.transform.SetParent(viewContent.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);

        int nquality = part.quality;
        Color col = Common.qualityColors[nquality];
        if (nquality == 0)
        {
            col.a = 0;
        }
        else
        {
            col.a = 0.8f;
        }
        obj.transform.Find("Quality").GetComponent<Image>().color = col;
        obj.transform.Find("Quality/Icon").GetComponent<Image>().sprite = s;

        Image[] stars = new Image[5];
        stars[0] = obj.transform.Find("LevelPanel/Star1").GetComponent<Image>();
        stars[1] = obj.transform.Find("LevelPanel/Star2").GetComponent<Image>();
        stars[2] = obj.transform.Find("LevelPanel/Star3").GetComponent<Image>();
        stars[3] = obj.transform.Find("LevelPanel/Star4").GetComponent<Image>();
        stars[4] = obj.transform.Find("LevelPanel/Star5").GetComponent<Image>();

        int j = 0;
        for (j = 0; j < part.star; j++)
        {
            stars[j].gameObject.SetActive(true);
        }

        for (; j < 5; j++)
        {
            stars[j].gameObject.SetActive(false);
        }

        // Uses grid resizing, unlike the text entries, so icons wrap into rows.
        UIUtils.ResizeGridContent(viewContent, obj);
        return obj;
    }
}
