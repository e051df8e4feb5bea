/*
 * Mirrors this component's enabled state onto every Renderer found at wake time on this object and
 * its children.
 */
using UnityEngine;

public class RendererSwitch : MonoBehaviour {
	public Renderer[] arRenderer;
	void Awake () 
	{
		arRenderer = this.gameObject.GetComponentsInChildren<Renderer>();
	}

	void OnEnable()
	{
		if(null != arRenderer)
		{
			foreach(Renderer renderer in arRenderer)
			{
				renderer.enabled = true;
			}
		}
	}
	
	void OnDisable()
	{
		if(null != arRenderer)
		{
			foreach(Renderer renderer in arRenderer)
			{
				renderer.enabled = false;
			}
		}
	}
}
