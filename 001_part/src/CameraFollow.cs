/*
 * Keeps the camera at a fixed x and z and eases its height toward ten units above the assigned
 * target, or above the object named "MainPlayer". LateUpdate runs after other updates, so it
 * follows where the target ended up this frame.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

    public Transform transFollow;
    private float fYOffext = 10f;
    private Transform trans;
    public Vector3 posi;
    void Awake()
    {
        trans = transform;
        posi = new Vector3(0f, 8f, 15f);
        trans.position = posi;

        Camera cameraTmp = GetComponent<Camera>();
        cameraTmp.orthographicSize = 13;

        if(null == transFollow)
        {
            GameObject goPlayer = GameObject.Find("MainPlayer");
            transFollow = goPlayer.transform;
        }
    }
	
	void LateUpdate() 
    {
        if(null == transFollow)
        {

            GameObject goPlayer = GameObject.Find("MainPlayer");
            transFollow = goPlayer.transform;
            Camera cameraTmp = GetComponent<Camera>();
            cameraTmp.orthographicSize = 14;
            return;
        }

        // Lerp clamps its factor, so at frame times of 0.1 s or longer the camera snaps straight
        // to the target height.
        posi.y = Mathf.Lerp(posi.y, transFollow.position.y + fYOffext, 10f * Time.deltaTime);
        trans.position = posi;
	}
}
