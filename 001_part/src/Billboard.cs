using UnityEngine;

/// <summary>
/// Turns the object to face the main camera, keeping the up vector it had at Start.
/// </summary>
public class Billboard : MonoBehaviour {

    private Vector3     up;
    private Transform   trans;

	// Use this for initialization
	void Start () {
        trans   = transform;
        up      = trans.up;
	}
	
	// Update is called once per frame
	void Update () {
        if (null != trans && null != Camera.main)
        {
            trans.LookAt(Camera.main.transform, up);
            Debug.DrawRay(trans.position, trans.up);
        }
	}
}
