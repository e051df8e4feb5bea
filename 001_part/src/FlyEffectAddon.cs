/*
 * Moves a spawned effect prefab from a start point toward a target transform, closing in on the
 * target as time runs out. The component destroys itself when the time is up or when the effect is
 * within 0.1 units of the target. It then removes the effect and, if asked, the target's
 * GameObject.
 */
using UnityEngine;

public class FlyEffectAddon : MonoBehaviour {
    Transform parentTrans;
    Transform trans;

    Vector3 vPosi;
    GameObject effectGo;

    float m_fTime = 1;

    float m_fEndTime = -1.0f;

    bool m_bDestroyWhenEnd = false;

    // Use this for initialization
	void Start () {
	    
	}
	
    public void SetEffect(Vector3 position, Transform parentTransTmp, string szName, float fTime, bool bDestroyWhenEnd)
    {
        Object obj = Resources.Load("Effect/" + szName);
        if (null == obj)
        {
            Debug.LogError("null Effect/" + szName);
            Destroy(this);
            return;
        }

        Debug.Log("trans " + trans + " parentTrans " + parentTrans);

        effectGo = Instantiate(obj) as GameObject;

        trans = effectGo.transform;

        parentTrans = parentTransTmp;
        trans.position = position;

        vPosi          = trans.position;
        m_fEndTime = fTime + Time.time;
        m_fTime = fTime;

        m_bDestroyWhenEnd = bDestroyWhenEnd;
    }

	// Update is called once per frame
	void Update ()
    {
        Vector3 vect = parentTrans.position - vPosi;
        if (Time.time >= m_fEndTime || vect.magnitude < 0.1f)
        {
            Destroy(this);
        }
        else
        {
            // fRatio falls from 1 to 0, and each frame the effect keeps that share of its
            // remaining offset: with 1 s in total and 0.25 s left, it moves to a quarter of the
            // way from the target to where it was.
            float fRatio = (m_fEndTime - Time.time) / m_fTime;
            vPosi = Vector3.Lerp(parentTrans.position, vPosi, fRatio);
            trans.position = vPosi;
        }
	}

    void OnDestroy()
    {
        if (m_bDestroyWhenEnd && null != parentTrans)
        {
            Destroy(parentTrans.gameObject);
        }
        Destroy(effectGo);
    }
}
