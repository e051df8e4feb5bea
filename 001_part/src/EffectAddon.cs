/*
 * Spawns an effect prefab from Resources/Effect, either parented to a transform or at a world
 * position, and keeps it for a set number of seconds. Once that time passes, the component
 * destroys itself and OnDestroy removes the spawned object with it. EffectManager adds one of
 * these for each effect it hands out.
 */
using UnityEngine;

public class EffectAddon : MonoBehaviour
{
    GameObject targetGo ;

	float m_fEndTime = -1.0f ;

	// Use this for initialization
	void Start ()
    {
	    
	}
	
    public void SetEffect( Transform parentTrans, string szName, float fTime )
    {
		Object obj = Resources.Load( "Effect/" + szName ) ;
		if( null == obj )
		{
			Debug.LogError( "null Effect/" + szName );
			Destroy( this );
			return ;
		}

		targetGo = Instantiate( obj ) as GameObject;

		Transform trans = targetGo.transform;
		trans.parent = parentTrans;
		// After parenting, the prefab's world spawn position is reused as its offset from the
		// parent.
		trans.localPosition = trans.position;
		m_fEndTime = fTime + Time.time;
    }

    public void SetEffect(Vector3 position, string szName, float fTime)
    {
        Object obj = Resources.Load("Effect/" + szName);
        if (null == obj)
        {
            Debug.LogError("null Effect/" + szName);
            Destroy(this);
            return;
        }

        targetGo = Instantiate(obj) as GameObject;
        Transform trans = targetGo.transform;
        trans.position = position;
        m_fEndTime = fTime + Time.time;
    }

    void Update()
    {
		if( Time.time > m_fEndTime )
		{
            Destroy( this );

		}

    }

    void OnDestroy()
    {
		Destroy( targetGo );
    }   
}
