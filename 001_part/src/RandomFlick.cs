/*
 * Treats the main texture as a vertical strip of equal rows, one per fIntervalMax entry, shows one
 * row at a time and jumps to a random row after a random delay.
 */
using UnityEngine;

public class RandomFlick : MonoBehaviour 
{
	//总时间
	public float fStartInterval = 5f;
	//每次闪烁的最大时间间隔
	public float[] fIntervalMax = new float[] {3f, 0.2f};
	//每次闪烁的最小时间间隔
	public float[] fIntervalMin = new float[] {0.5f, 0.1f};
	
	private int iCurrent;
	private float fNextSwitchTime;
	private float fHeight;
	private Vector2 size;
	private Vector2 offset;
	
	void OnEnable() 
	{
		fNextSwitchTime = Time.time + fStartInterval;
		
		if(fIntervalMin == null || fIntervalMin.Length == 0)
			this.enabled = false;
			
		if(fIntervalMax == null || fIntervalMax.Length == 0)
			this.enabled = false;
		
		// Starts on the last row; with two entries, fHeight is 0.5 and the offset y is 1 × 0.5 =
		// 0.5.
		iCurrent = fIntervalMax.Length - 1;
		fHeight = 1f / fIntervalMax.Length;
		size = new Vector2(1, 1f/fIntervalMax.Length);
		offset = new Vector2(0, iCurrent*fHeight);
		
		renderer.material.SetTextureScale("_MainTex", size);
		renderer.material.SetTextureOffset("_MainTex", offset);
	}

	void Update () 
	{
		if(Time.time > fNextSwitchTime)
		{
			// The delay uses the range of the row being left, and the next row may repeat.
			fNextSwitchTime = Time.time + Random.Range(fIntervalMin[iCurrent], fIntervalMax[iCurrent]);
			iCurrent = Random.Range(0, fIntervalMax.Length);
			
			offset.y = iCurrent*fHeight;
			renderer.material.SetTextureOffset("_MainTex", offset);
		}
	}
}
