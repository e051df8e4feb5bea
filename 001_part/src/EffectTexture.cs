/*
 * Spawns an effect prefab from Resources/Effect on a given layer and destroys it when its lifetime
 * runs out.
 */
using UnityEngine;

public class EffectTexture : MonoBehaviour
{
    GameObject targetGo;

    float m_fEndTime = -1.0f;

    // Use this for initialization
    void Start()
    {
        // Stays disabled until SetEffect gives it a lifetime, so Update does not destroy it
        // straight away.
        if (m_fEndTime <= 0.0f)
        {
            enabled = false;
        }
    }

    public void SetEffect(string szName, float fTime, int iLayer)
    {
        Object obj = Resources.Load("Effect/" + szName);
        if (null == obj)
        {
            Debug.LogError("null Effect/" + szName);
            Destroy(this);
            return;
        }

        targetGo = Instantiate(obj) as GameObject;
        if (null != targetGo)
        {
            targetGo.layer = iLayer;
        }

        m_fEndTime = fTime + Time.time;

        enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > m_fEndTime)
        {
            Destroy(this);

        }
    }

    public void Draw()
    {
    }

    /// <summary>
    /// Destroying the component also removes the spawned effect.
    /// </summary>
    void OnDestroy()
    {
        Destroy(targetGo);
    }
}
