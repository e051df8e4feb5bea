/*
 * Toggles a GameObject on and off at random intervals, starting fStartInterval seconds after this
 * component is enabled.
 */
using UnityEngine;

public class RandomSwitch : MonoBehaviour {

    float fNextSwitchTime ;
	public GameObject go ;

    public float fStartInterval   = 1.0f ;
	public float fOnIntervalMax = 1.0f ;
	public float fOnIntervalMin = 0.5f ;
	public float fOffIntervalMax= 2.0f ;
	public float fOffIntervalMin= 0.1f ;

    void OnEnable()
    {
		fNextSwitchTime = Time.time + fStartInterval ;
    }

	// Update is called once per frame
	void Update () {

		if( Time.time > fNextSwitchTime )
		{
            if (go.active)
			{
				// After switching off, the object stays off for a random time between the off
				// bounds; switching on uses the on bounds instead.
				fNextSwitchTime = Time.time + Random.Range( fOffIntervalMin, fOffIntervalMax ) ;
				go.SetActive( false );
			}
			else
			{
				fNextSwitchTime = Time.time + Random.Range( fOnIntervalMin, fOnIntervalMax ) ;
				go.SetActive( true );
			}
			
		}	
	}
}
