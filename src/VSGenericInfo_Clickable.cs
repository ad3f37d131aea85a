/*
 * Empty marker type. Touches that hit an object carrying it do not close the info popup.
 */
using UnityEngine;

public class VSGenericInfo_Clickable : MonoBehaviour {
}
