/*
 * Blends a light's colour as its object rises through a list of heights, where listY[i] marks the
 * height at which listColor[i] is fully reached, and switches to spotLight while the blended
 * colour is dark.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightController : MonoBehaviour {

	public float fRatio = 0;
	public int iIndex = 0;
	public float fLength = 0;

	public Color cCurrent;
	public Color cNew;

    public List<float> listY;
    public List<Color> listColor;

    private Light light;

	private Transform trans;

    public Light spotLight;


	void Start () {
        light = GetComponent<Light>();

        if (null == light || null == listColor || 0 == listColor.Count)
        {
            enabled = false;
            return;
        }

        if (listColor.Count == 1)
        {
            light.color = listColor[0];
            
            enabled = false;
            return;
        }

		trans = transform;
		trans.localPosition = Vector3.zero;
		
		cNew = listColor[1];
		

		light.color = cCurrent = listColor[0];
		// Each segment's length is measured from the height at which that segment begins, so the
		// blend ratio below starts at 1.
		fLength = listY[1] - trans.position.y;

		iIndex = 1;
	}

	// Update is called once per frame
	void Update () 
    {
		if (trans.position.y >= listY[iIndex])
		{
			if (iIndex + 1 < listY.Count)
			{
				cCurrent = cNew;
                Debug.Log(trans.position.y + " " + listY[iIndex]);
				
				++iIndex;
				cNew = listColor[iIndex];
				fLength = listY[iIndex] - trans.position.y;
			}
			else
			{
                light.color = cNew;

				enabled = false;

            }
		}
		else
		{
			// Remaining distance over segment length: rising from y 0 toward a target of 10, at y
			// 4 the ratio is 0.6, giving 60% old colour and 40% new.
			fRatio = (listY[iIndex] - trans.position.y) / fLength;
			light.color = Color.Lerp(cNew, cCurrent, fRatio);

            // A channel sum below 1 hands over to spotLight and a sum above 1 hands back; at
            // exactly 1 neither light changes.
            if (!spotLight.enabled)
            {
                if (light.color.r + light.color.g + light.color.b < 1)
                {
                    spotLight.enabled = true;
                    light.enabled = false;
                }

            }
            else if (light.color.r + light.color.g + light.color.b > 1)
            {
                spotLight.enabled = false;
                light.enabled = true;
            }
		}
	}
}
