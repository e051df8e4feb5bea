/*
 * Pulses a light's range between set limits, taking fLoopTime each way. If the object has a
 * renderer, its x and y scale pulse the same way.
 */
using UnityEngine;

public class SideLightController : MonoBehaviour
{
    Light light;
    public float fLoopTime = 5f;

    public float fMinLightRange = 35f;
    public float fMaxLightRange = 45f;
    public float fSizeMax = 1.1f;
    public float fSizeMin = 0.9f;

    float fLightRatio = 10f;
    float fSizeRatio = 0.02f;

    Vector3 vScale;
    Transform trans;

	// Use this for initialization
	void Awake() 
    {
        light = GetComponent<Light>();
        // The rates are per second and fixed at Awake: a range of 35 to 45 over 5 s gives 2, so
        // 2.5 s in the range is 40.
        fLightRatio = (fMaxLightRange - fMinLightRange) / fLoopTime;
        if(null != renderer)
        {
            trans = transform;
            vScale = trans.localScale;
            fSizeRatio = (fSizeMax - fSizeMin) / fLoopTime;
        }
        else
        {
            trans = null;
        }
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        float fTime = Mathf.PingPong(Time.time, fLoopTime);

        if (null != trans)
        {
            vScale.y = vScale.x = fTime * fSizeRatio + fSizeMin;
            trans.localScale = vScale;
        }

        light.range = fTime * fLightRatio + fMinLightRange;
	}
}
