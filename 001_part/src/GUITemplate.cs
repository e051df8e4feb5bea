/*
 * An empty GUIBase screen with no widgets. Init ends at once, Update checks bike input every
 * frame, and OnGUI only opens the window group at depth 11 and sets GUI focus.
 */
using UnityEngine;
using System.Collections;

public class GUITemplate : GUIBase
{
	
    public override IEnumerator Init( CInitData data )
	{
		yield break;
	}
	
	/***************************** Event ******************************/	
	/*************************** Unity Flow ***************************/
	public override void StartUI(CStartData data)
	{
	}
	void Update()
	{
		CheckBikeInput();
	}
	
	public override void OnGUI()
	{
		GUI.BeginGroup( m_rWindow );
		GUI.depth = 11;
		SetGUIFocus();
		GUI.EndGroup();
	}
	/*************************** CLASS END ****************************/
	
	public override void EndUI()
	{
		enabled = false;
	}
	
	public override void DestroyUI()
	{
	}
}
