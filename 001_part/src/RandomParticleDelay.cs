/*
 * Gives the attached particle system a random start delay between the two bounds once, then
 * disables itself.
 */
using UnityEngine;

public class RandomParticleDelay : MonoBehaviour
{
    public float fMinRandom  = 0.0f;
	public float fMaxandom = 0.5f;

	void Awake()
	{
		ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();
		if( null != ps )
		{
			ps.startDelay = Random.Range( fMinRandom, fMaxandom );
		}
		enabled = false;
	}
}
