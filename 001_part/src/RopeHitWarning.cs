/*
 * Shows the goUp warning object while colliders touch this body, and keeps the warning at a fixed
 * height offset from the main camera. OnEnable caches the camera, the start position and that
 * offset, and hides the warning. LateUpdate then lets only this object's y change and moves the
 * warning up and down with the camera.
 */
#region 命名空间
using UnityEngine;
#endregion

public class RopeHitWarning : MonoBehaviour {
    
    #region 变量
    float fTime;
    Vector3 posi;
    Vector3 warningPosi;
    float fOffset; //相机和warning在Y轴上的偏移量
    Transform camTrans; //相机Trans
    Transform trans = null;                    //本物体trans
    public GameObject goUp = null;  
    public GameObject goDown = null;
    Transform transUp = null;
    Rigidbody rigid;
    #endregion

    #region 特殊函数

    void OnEnable() {
        trans = transform;

        GameObject go = GameObject.Find("Main Camera");
        camTrans = go.transform;

        transUp = goUp.transform;

        posi = trans.position;
        warningPosi = transUp.position;
        // Example: warning at y 30 and camera at y 20 give an offset of 10, so the warning stays
        // 10 above the camera.
        fOffset = warningPosi.y - camTrans.position.y;

        goUp.SetActive(false);
        m_iTouching = 0;

        rigid = rigidbody;
    }

    void LateUpdate() {
        posi.y = trans.position.y;

        warningPosi.y = camTrans.position.y + fOffset;
        transUp.position = warningPosi;
        trans.position = posi;

        if (!goUp.active) {
            // Waking the body while nothing touches keeps it from sleeping, so new contacts still
            // raise OnCollisionEnter.
            rigid.WakeUp();
        }
    }


    // How many colliders touch; the warning goes only when the last one leaves.
    int m_iTouching;

    void OnCollisionEnter(Collision collision) {
        m_iTouching++;
        foreach (ContactPoint pt in collision.contacts) {
            goUp.SetActive(true);
        }
    }
    void OnCollisionExit(Collision collision) {
        // The count is floored at zero, so an extra exit cannot leave it negative and hide a later
        // warning.
        if (--m_iTouching <= 0) {
            m_iTouching = 0;
            goUp.SetActive(false);
        }
    }
    #endregion
}
