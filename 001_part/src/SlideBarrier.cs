/*
 * Drops a barrier once a start time passes. It starts disabled and shows goNormal; Active records
 * an absolute time and shows goStart. When Time.time passes that time, goRun is shown and the
 * object falls, speeding up toward 10 units per second, until it drops below y 0 and is destroyed.
 */
using UnityEngine;

public class SlideBarrier : MonoBehaviour 
{
    float fTargetSpeed = 10f;
    float fStartTime;
    float fSpeed;

    Vector3 posi;
    Transform trans;

    bool bIsGo;

    public int iID;
    public GameObject goNormal;
    public GameObject goStart;
    public GameObject goRun;

    void Awake()
    {
       // All three display objects must be assigned, as they are toggled here without null checks.
       trans = transform;        
       goNormal.SetActive(true);
       goStart.SetActive(false);
       goRun.SetActive(false);

       this.enabled = false;
    }

    public void Active(float fTime)
    {
        fStartTime = fTime;

        posi = trans.position;

        goNormal.SetActive(false);
        goStart.SetActive(true);     

        this.enabled = true;
    }

    public int ID
    {
        set { iID = value; }
        get { return iID; }
    }

	// Update is called once per frame
	void Update() 
    {
        if (bIsGo)
        {
            fSpeed = Mathf.Lerp(fSpeed, fTargetSpeed, 5f * Time.deltaTime);

            posi.y -= fSpeed * Time.deltaTime;
            if(0.0f > posi.y)
            {
                Destroy(this.gameObject);
            }

            trans.position = posi;
        }
        else
        {
            if (Time.time > fStartTime )
            {
                goStart.SetActive(false);
                goRun.SetActive(true);

                bIsGo = true;
            }
        }
        
	}


}
