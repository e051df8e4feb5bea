/*
 * Shows goUp while at least one collider is inside this object's trigger, and hides it when the
 * count falls back to zero. OnEnable caches transforms and positions, and starts with goUp hidden
 * and a count of zero.
 */
using UnityEngine;


public class SeaHitWarning : MonoBehaviour
{

    public GameObject goUp;
    private Rigidbody rigid;

    void OnEnable()
    {
        trans = transform;
        GameObject camera = GameObject.Find("Main Camera");
        camTrans = camera.transform;

        transUp = goUp.transform;

        posi = trans.position;
        warningPosi = transUp.position;

        fOffset = warningPosi.y - camTrans.position.y;

        goUp.SetActive(false);
        m_iInside = 0;
        rigid = rigidbody;
       
       
    }

    float fTime;

    Vector3 posi;

    Vector3 warningPosi;
    float fOffset;


    Transform camTrans;
    Transform trans;
    Transform transUp;


    // How many colliders are inside; the warning goes only when the last one leaves.
    int m_iInside;

    void OnTriggerEnter(Collider collision)
    {
        m_iInside++;
        goUp.SetActive(true);
	}

	void OnTriggerExit(Collider collision)
	{
        // Clamped at zero, so an exit with no matching enter can't leave the count negative.
        if (--m_iInside <= 0)
        {
            m_iInside = 0;
            goUp.SetActive(false);
        }
	}
}
