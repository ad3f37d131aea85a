/*
 * Sets up and animates the endless-mode planet. Start picks its sprite and halo color from
 * plantsInfo by VSWorldData.endless.plantSpriteName, sizes the collider to the sprite, and spawns
 * shadow and halo children scaled to that radius. Update spins the planet slowly while holding the
 * shadow at plantRotate and the halo unrotated, and pulses halo alpha and planet brightness
 * together.
 */
using UnityEngine;

public class VSEndlessPlanetHelper : MonoBehaviour
{
    public GameObject shodowType;
    public GameObject haloType;

    const float rotateSpeed = 1;

    const float colorMin = 0.70f;
    const float colorMax = 0.825f;

    public Color haloColor = Color.white;

    /// <summary>
    /// Each row pairs a sprite name with a hex color string for the halo.
    /// </summary>
    public static string[,] plantsInfo = new string[,] { 
        {"13","6FDEFF9B"},        
        {"n1", "834929FF"},
        { "8", "38D2FFFF" },
        { "9", "35FFBCFF" },
        { "2", "FFFF80FF" },
        { "n5", "FCE1FFFF" },
        { "7", "A594FFFF" },
        { "6", "AC803DFF" },
        { "n7", "49C7C7FF" },
        { "n2", "243069FF" },
        { "4", "1D60B6FF" },
        { "e1", "279292FF" },
        { "n6", "3581FFFF" },
        { "14", "57A7A7FF" },
        { "n3", "0028BDFF" },
        { "n4_2", "C1036DFF" },
        { "n4", "561AAEFF" },
        { "e2", "0CBABAFF" },
        { "1", "71B29FFF" },
        { "11", "C3C364FF" },
        { "10", "FFD363FF" },
        { "12", "E8761DFF" },
        { "3", "DA1B6EFF" },
        { "5", "DA1B6EFF"} };

    tk2dSprite spriteShadow;
    tk2dSprite spriteHalo;

    void Start()
    {
        transform.eulerAngles = new Vector3(0,0, UnityEngine.Random.Range(0, 360));

        // The loop does not break, so a later row with the same name would win; with no match, the
        // sprite is left as is and haloColor keeps its inspector value.
        for (int i = 0; i < plantsInfo.GetLength(0); i++)
        {
            if (VSWorldData.endless.plantSpriteName == plantsInfo[i, 0])
            {
                haloColor = VSUtils.HexStrToColor(plantsInfo[i, 1]);
                GetComponent<tk2dSprite>().SetSprite(VSWorldData.endless.plantSpriteName);
            }
        }

        CircleCollider2D circleCollider = GetComponent<CircleCollider2D>();
        circleCollider.radius = GetComponent<tk2dSprite>().GetBounds().extents.x;

        GameObject tempObj = Instantiate(shodowType) as GameObject;
        tempObj.transform.SetParent(transform);
        tempObj.transform.localPosition = new Vector3(0, 0, -0.05f);
        // Child scales grow with the collider radius, divided by 435 for the shadow and by 215 for
        // the halo.
        tempObj.transform.localScale = new Vector3(circleCollider.radius / 435f, circleCollider.radius / 435f, 1);
        spriteShadow = tempObj.GetComponent<tk2dSprite>();
        spriteShadow.SetSprite("shadow" + VSWorldData.endless.plantShadowId);
        spriteShadow.transform.eulerAngles = new Vector3(0, 0, VSWorldData.endless.plantRotate);

        tempObj = Instantiate(haloType) as GameObject;
        tempObj.transform.SetParent(transform);
        tempObj.transform.localPosition = new Vector3(0, 0, 0.05f);
        tempObj.transform.localScale = new Vector3(circleCollider.radius / 215f, circleCollider.radius / 215f, 1);
        spriteHalo = tempObj.GetComponent<tk2dSprite>();
    }

    void Update()
    {
        spriteShadow.transform.eulerAngles = new Vector3(0, 0, VSWorldData.endless.plantRotate);
        spriteHalo.transform.eulerAngles = new Vector3(0, 0, 0);

        transform.Rotate(new Vector3(0, 0, -rotateSpeed * Time.deltaTime));

        // t runs from 0 to 1.5 over each 8 s cycle and Lerp clamps at 1, so both pulses hold at
        // their maximum for the top third; at Time.time 2, t is 0.75, alpha 0.425 and gray
        // 0.79375.
        float t = Mathf.PingPong(Time.time, 4) / 4 * 1.5f;
        float alpha = Mathf.Lerp(0.2f, 0.5f, t);

        spriteHalo.color = haloColor.Alpha(alpha);

        t = Mathf.Lerp(colorMin, colorMax, t);
        GetComponent<tk2dSprite>().color = new Color(t, t, t);
    }
}
