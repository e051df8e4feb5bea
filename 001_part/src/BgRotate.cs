/*
 * Scrolls three copies of a prefab sideways under this object in an endless loop. Start lays them
 * fLength apart, and Update moves all of them by one shared speed, sending any copy past the right
 * limit back behind the others. Go, OnHit and SetSpeed change that speed.
 */
using UnityEngine;

public class BgRotate : MonoBehaviour
{
    public bool bIsGo;
    public float fHitSpeed = 5f;

    private float fTargetSpeed = 5f;
    private float[] arfSourcesX;
    private float[] arfTargetX;
    private Vector3[] arvPosi;
    private int iCount = 3;
    private Transform[] arTrans;
    private float fSpeed;
    public float fLength;
    private float fTargetX;
    private float fStartX;

    public float fRatio = 0.5f;
    public GameObject prefab;

    // Use this for initialization
    void Start()
    {
        fStartX = transform.localPosition.x;

        // Without a prefab the component is disabled, so Update never touches the arrays that were
        // not built.
        if(null == prefab)
        {
            enabled = false;
            return;
        }

        arTrans = new Transform[iCount];
        arfSourcesX = new float[iCount];
        arfTargetX = new float[iCount];
        arvPosi = new Vector3[iCount];
        fTargetX = fStartX + 2*fLength;

        for (int i = 0; i < iCount; i++)
        {
            GameObject goTmp = Instantiate(prefab) as GameObject;
            arTrans[i] = goTmp.transform;
            arTrans[i].parent = transform;
            // Copies start at fStartX - fLength, fStartX and fStartX + fLength, for example -10, 0
            // and 10 when fStartX is 0 and fLength is 10.
            arfSourcesX[i] = fStartX + fLength * i -  fLength;

            arfTargetX[i] = arfSourcesX[i];
            arvPosi[i] = new Vector3(arfSourcesX[i], arTrans[i].localPosition.y, arTrans[i].localPosition.z);

        }

    }

    void Update()
    {
        if (bIsGo)
        {
            fSpeed = Mathf.Lerp(fSpeed, fTargetSpeed, Time.deltaTime);
        }
        else
        {
            fSpeed = 0;
        }

        float fSpeedByTime = Time.deltaTime * fSpeed;
        for (int i = 0; i < iCount; i++)
        {
            arvPosi[i].x += fSpeedByTime;
            if(arvPosi[i].x > fTargetX)
            {
                // Moving a copy back by the whole strip width keeps the spacing: with the numbers
                // above, a copy at 20.5 returns to -9.5.
                arvPosi[i].x -= 3f * fLength;
            }
            arTrans[i].localPosition = arvPosi[i];
        }
    }

    public void Go(bool bValue)
    {
        bIsGo = bValue;
    }

    public void OnHit()
    {
        // A hit slows the strip but never reverses it, and while bIsGo is set the speed then
        // climbs back toward the target.
        fSpeed = Mathf.Max(0f, fSpeed - fHitSpeed);
    }

    public void SetSpeed(float fValue)
    {
        fSpeed = fValue * fRatio;
    }
}
