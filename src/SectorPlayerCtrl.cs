/*
 * Reads player input for the battle ship each frame unless paused. The mouse aims and fires, A and
 * D turn, and W and S thrust. Escape or Home opens a quit dialog whose Yes returns to LevelMenu.
 * It also holds manual and auto target selections with their aim-marker objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SectorPlayerCtrl : MonoBehaviour {

	public Unit manualSelected {get; private set;}
	public Unit autoSelected {get; private set;}

	GameObject m_AimManualEffect;
	GameObject m_AimAutoEffect;

	AssembleUnit m_myUnit;

	/// <summary>
	/// Deselecting clears the auto selection if it matches, otherwise the manual one. Selecting
	/// always replaces the manual selection.
	/// </summary>
	public void SetUnitSelected(Unit s, bool bSelect)
	{
		if(!bSelect)
		{
			if(autoSelected == s)
			{
				autoSelected = null;
			}
			else if(manualSelected == s)
			{
				manualSelected = null;
			}
		}
		else
		{
			manualSelected = s;
		}
	}

	void OnDestroy()
	{
		// Markers are checked first because they may never have been assigned.
		if(m_AimManualEffect)
			m_AimManualEffect.SetActive(false);
		if(m_AimAutoEffect)
			m_AimAutoEffect.SetActive(false);
	}

	void Awake()
	{
		m_myUnit = GetComponent<AssembleUnit>();

		manualSelected = null;
		autoSelected = null;
	}
	void AutoAnim()
	{
		AssembleUnit unit = GetComponent<AssembleUnit>();
		if(manualSelected)
		{
			if(manualSelected.faction != unit.faction){
				unit.targetLocked = manualSelected;
			}

			m_AimManualEffect.SetActive(true);
			m_AimManualEffect.transform.position = manualSelected.transform.position;
			m_AimManualEffect.transform.position += new Vector3(0, 0, -5);
			m_AimAutoEffect.SetActive(false);
		}
		else
		{
			m_AimManualEffect.SetActive(false);
			
			unit.targetLocked = null;
			
			if(autoSelected)
			{
				m_AimAutoEffect.SetActive(true);
				m_AimAutoEffect.transform.position = autoSelected.transform.position;
				m_AimAutoEffect.transform.position += new Vector3(0, 0, -5);
			
				unit.targetLocked = autoSelected;
			}
			else
			{
				m_AimAutoEffect.SetActive(false);
				unit.Fire(FireMode.Release);
			}
		}
	}

	void Update()
	{
		if(Common.pause)
			return;

		Update_PC();

		if(Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Home))
		{
			var dict = new Dictionary<MB, MBCallback>();
			dict.Add(MB.Yes, QuitGame);
			ModalDialogCtrl.instance.Show("MessageBoxQuit", dict, true);
		}
	}
	void QuitGame()
	{
		SceneManager.LoadScene("LevelMenu");
	}

	void Update_PC()
	{
		// The aim point is only updated while the cursor is strictly inside the window.
		if(Input.mousePosition.y > 0 && Input.mousePosition.y < Screen.height && Input.mousePosition.x > 0 && Input.mousePosition.x < Screen.width)
		{
			Vector3 mouseToWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mouseToWorldPos.z = 1f;
			m_myUnit.AimTo(mouseToWorldPos);
		}
		
		// Fire
		if(Input.GetMouseButton(0))
		{
			// Fire is sent every frame, as Hold while the left button is down and as Release
			// otherwise.
			m_myUnit.Fire(FireMode.Hold);
		}
		else{
			m_myUnit.Fire(FireMode.Release);
		}
		
		// Face
		if(Input.GetKey(KeyCode.A))
		{
			Vector3 dir = m_myUnit.GetDirVector();
			Vector3 towards = new Vector3(0, 0, -1);
			// The cross product with -z gives the left-hand perpendicular. For a facing of (1,0,0)
			// this is (0,1,0), and D's +z gives (0,-1,0). z is then set to 1.
			Vector3 result = Vector3.Cross(dir, towards);
			result.z = 1f;
			m_myUnit.FaceTo(result);
		}
		else if(Input.GetKey(KeyCode.D))
		{
			Vector3 dir = m_myUnit.GetDirVector();
			Vector3 towards = new Vector3(0, 0, 1);
			Vector3 result = Vector3.Cross(dir, towards);
			result.z = 1f;
			m_myUnit.FaceTo(result);
		}
		else
		{
			Vector3 dir = m_myUnit.GetDirVector();
			dir.z = 0;
			m_myUnit.FaceTo(dir);
		}
		
		// Move
		if(Input.GetKey(KeyCode.W))
		{
			// W takes priority if both W and S are held. With neither held, Move(None) is still
			// sent.
			m_myUnit.Move(MoveMode.Forward);
		}
		else if(Input.GetKey(KeyCode.S))
		{
			m_myUnit.Move(MoveMode.Backward);
		}
		else
		{
			m_myUnit.Move(MoveMode.None);
		}
	}
}
