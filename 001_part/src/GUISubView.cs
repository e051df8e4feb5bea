/*
 * Abstract base for a GUI subview component: subclasses implement a coroutine Init, StartUI,
 * UpdateUI, Draw, EndUI and DestroyUI, and m_rWindow holds its window rectangle.
 */
using UnityEngine;
using System.Collections;

public abstract class GUISubView : MonoBehaviour
{
	public class CInitData
	{
		
	}
	
	public class CStartData
	{	
		
	}
	
	public abstract IEnumerator Init(CInitData data);
	public abstract void StartUI(CStartData data);
	public abstract void EndUI();
	public abstract void UpdateUI();
	public abstract void Draw();
	public abstract void DestroyUI();
	
	public Rect m_rWindow;
	
	private GUISubView m_guiCurrent;
	private GUISubView m_guiNew;
}
