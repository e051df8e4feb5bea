/*
 * Animates a texture stacked into equal vertical frames, one frame per entry of fIntervalMax, by
 * moving the material's texture offset. OnEnable shows frame 0 and waits fStartInterval seconds.
 * After that, Update advances one frame each time the current deadline passes, and picks how long
 * to hold the new frame from the min/max pair at the index it is leaving.
 */
using UnityEngine;

public class EyesFlick : MonoBehaviour {

	private int iCurrent;
	private float fNextSwitchTime;
	private float fHeight;
	private Vector2 size;
	private Vector2 offset;
	
	public float fStartInterval = 5;
	public float[] fIntervalMax = new float[]{0.2f, 3};
	public float[] fIntervalMin = new float[]{0.1f, 0.5f};

	void OnEnable() {
		fNextSwitchTime = Time.time + fStartInterval;

		if(fIntervalMin == null || fIntervalMin.Length == 0) {
			enabled = false;
		}

		if(fIntervalMax == null || fIntervalMax.Length == 0) {
			enabled = false;
		}

		iCurrent = 0;

		// With two entries, fHeight is 0.5, so frame 0 draws at offset y 0 and frame 1 at y 0.5.
		fHeight = 1.0f / fIntervalMax.Length;
		size = new Vector2(1, 1.0f / fIntervalMax.Length);
		offset = new Vector2(0, iCurrent * fHeight);

		GetComponent<Renderer>().material.SetTextureScale("_MainTex", size);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
	}

	void Update () {
		if(Time.time > fNextSwitchTime) {
			// fIntervalMin needs at least as many entries as fIntervalMax, because both arrays are
			// indexed by iCurrent here.
			fNextSwitchTime = Time.time + Random.Range(fIntervalMin[iCurrent],fIntervalMax[iCurrent]);
			++iCurrent;
			if(iCurrent >= fIntervalMax.Length) {
				iCurrent = 0;
			}

			offset.y = iCurrent*fHeight;

			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
		}
	}
}
