/*
 * Every frame after movement, sets this object's height to the target's height times fRatio,
 * keeping its starting x and z.
 */
using UnityEngine;

public class SceneMove : MonoBehaviour
{
	public Transform target;
	
	private Transform trans;
	private Vector3 posi;
	
	public float fRatio;
	
	void Awake ()
	{
		if (null == target)
		{
			GameObject go = GameObject.Find("MainPlayer");
			target = go.transform;
		}
		
		trans = transform;
		posi = trans.position;
	}

	void LateUpdate()
	{
		posi.y = target.position.y * fRatio;
		trans.position = posi;
	}
}
