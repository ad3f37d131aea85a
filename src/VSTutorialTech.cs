/*
 * A Unity component that takes no action when it is enabled.
 */
using UnityEngine;

using VSMGR = VSMissionDefine;
using VSMD = VSMissionData.Mission;

using DCnt = VSDialogCondition;

public class VSTutorialTech : MonoBehaviour
{

	/// <summary>
	/// Unity calls this each time the component becomes enabled.
	/// </summary>
	void OnEnable()
	{
	}
}
