/*
 * Queues texture requests and fetches them one at a time through WWWManager, handing each texture
 * to the caller's callback along with the caller's index. Requests go into per-pipe lists chosen
 * round-robin. Update runs while work remains: it starts a job for the head of each pipe's list,
 * waits for it, delivers the result and moves on. Every job taken from WWWManager is also kept in
 * m_jobList, so unload and clear can later give back the reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureLoader : MonoBehaviour
{


private class LoadInfo
{
    public eResourceType m_eType;
    public string m_szName;
    public SetIndexedTexture m_delegate;
    public int m_iIndex;
}


/// <summary>
/// Number of parallel queues; with one, requests are served strictly in arrival order.
/// </summary>
private const int m_iPipeCount = 1;
public bool m_bIsLoading;


public delegate void SetIndexedTexture(Texture2D tex, int iIndex);

private Texture2D m_errorPic = null;
private int m_iNextLoadingPipe = 0;
private List<List<LoadInfo>> m_loadInfoList = null;
private List<WWWLoadingJob> m_jobList = null;
private WWWLoadingJob[] m_curLoadingJob = null;



private void Start()
{

}

private void Awake()
{
    enabled = false;
    // Delivered in place of a texture when WWWManager returns no job for a request.
    m_errorPic = Resources.Load("icon/unknown") as Texture2D;
    m_jobList = new List<WWWLoadingJob>();
    m_curLoadingJob = new WWWLoadingJob[m_iPipeCount];
}

public void CoroutineGetTexture(eResourceType eType, string szName, SetIndexedTexture setTexture, int iIndex = 0)
{
    m_bIsLoading = true;
    coroutineGetTextureInOrder(eType, szName, setTexture, iIndex);
}

public void coroutineGetTextureInOrder(eResourceType eType, string szName, SetIndexedTexture setTexture, int iIndex)
{
    LoadInfo loadInfo = new LoadInfo();
    loadInfo.m_eType = eType;
    loadInfo.m_szName = szName;
    loadInfo.m_delegate = setTexture;
    loadInfo.m_iIndex = iIndex;
    // The lists are created lazily here and dropped by Update, unload and clear, so a request
    // after any of those rebuilds them.
    if (m_loadInfoList == null)
    {
        if (m_curLoadingJob == null)
            m_curLoadingJob = new WWWLoadingJob[m_iPipeCount];

        m_loadInfoList = new List<List<LoadInfo>>(m_iPipeCount);
        for (int i = 0; i < m_iPipeCount; ++i)
            m_loadInfoList.Add(new List<LoadInfo>());

        m_loadInfoList[m_iNextLoadingPipe].Add(loadInfo);
        enabled = true;
        Debug.Log(Time.time);
    }
    else
    {
        if ( m_loadInfoList[m_iNextLoadingPipe] == null )
            m_loadInfoList[m_iNextLoadingPipe] = new List<LoadInfo>();

        m_loadInfoList[m_iNextLoadingPipe].Add(loadInfo);
        // Update may have disabled itself after an earlier batch drained.
        enabled = true;
    }
    // Round-robin over the pipes; with a single pipe this always stays 0.
    ++m_iNextLoadingPipe;
    if (m_iNextLoadingPipe >= m_iPipeCount)
        m_iNextLoadingPipe = 0;
}

public void Update()
{
    if (m_loadInfoList == null || m_curLoadingJob == null)
    {
        m_bIsLoading = false;
        enabled = false;
        return;
    }

    bool bPipeHasJob = false;
    for (int i = 0; i < m_iPipeCount; ++i)
    {
        if (m_loadInfoList[i] != null)
        {
            if (m_curLoadingJob[i] != null)
            {
                bPipeHasJob = true;
                if (m_curLoadingJob[i].isDone())
                {
                    // The head request is the one this job belongs to, since a job is only started
                    // for element 0 and that element is removed when the job ends.
                    LoadInfo curInfo = m_loadInfoList[i][0];
                    Texture2D tex = m_curLoadingJob[i].getAsset() as Texture2D;
                    // A finished job whose asset is not a Texture2D is dropped without calling the
                    // callback.
                    if (null != tex)
                        curInfo.m_delegate(tex, curInfo.m_iIndex);

                    m_loadInfoList[i].RemoveAt(0);
                    m_curLoadingJob[i] = null;
                }
            }
            else if (m_loadInfoList[i].Count > 0)
            {
                LoadInfo curInfo = m_loadInfoList[i][0];
                // WWWManager shares one job per name under a reference count, so loading the same
                // name twice reuses the job.
                WWWLoadingJob job = WWWManager.getWWWLoadingJob(curInfo.m_eType, eAssetType.TEXTURE, curInfo.m_szName);
                if (job == null)
                {
                    curInfo.m_delegate(m_errorPic, curInfo.m_iIndex);
                    m_loadInfoList[i].RemoveAt(0);
                }
                else
                {
                    m_jobList.Add(job);
                    m_curLoadingJob[i] = job;
                }
                bPipeHasJob = true;
            }
            else
            {
                // An emptied pipe is nulled rather than left empty, and the null check at the top
                // of the loop then skips it.
                m_loadInfoList[i] = null;
            }
        }
    }
    // With every pipe empty or null, loading is over and Update stops running until the next
    // request enables it.
    if (!bPipeHasJob)
    {
        m_bIsLoading = false;
        enabled = false;
    }
}

public void unload(string szID)
{
    for (int i = 0; i < m_iPipeCount; ++i)
    {
        if( m_curLoadingJob != null && m_curLoadingJob[i] != null && m_curLoadingJob[i].AssetName == szID)
            m_curLoadingJob[i] = null;

        // Only the first queued request with this name is removed, but the pipe is nulled right
        // after, so every pending request is dropped.
        if (m_loadInfoList != null && m_loadInfoList[i] != null)
        {
            for (int j = 0; j < m_loadInfoList[i].Count; ++j)
            {
                if (m_loadInfoList[i][j].m_szName == szID)
                {
                    m_loadInfoList[i].RemoveAt(j);
                    break;
                }
            }
            m_loadInfoList[i] = null;
        }
    }
    m_curLoadingJob = null;
    m_loadInfoList = null;

    // Only the first tracked job with the name is released, giving back one reference in
    // WWWManager.
    for (int i = 0; i < m_jobList.Count; ++i)
    {
        if (szID == m_jobList[i].AssetName)
        {
            WWWLoadingJob job = m_jobList[i];
            WWWManager.delWWWLoadingJob(ref job);
            m_jobList.RemoveAt(i);
            Debug.LogWarning("[TextureLoader] remove texture " + szID );
            break;
        }
    }
}

public void OnDestroy()
{
    clear();
}

/// <summary>
/// Every job is released once, through m_jobList, where jobs in flight also appear.
/// </summary>
public void clear()
{
    // Clearing the slots releases nothing; the m_jobList loop below does that.
    for (int i = 0; i < m_iPipeCount; ++i)
    {
        if (m_curLoadingJob != null && m_curLoadingJob[i] != null)
        {
            m_curLoadingJob[i] = null;
        }
    }
    if (m_loadInfoList != null)
    {
        for (int i = 0; i < m_iPipeCount; ++i)
        {
            if (m_loadInfoList[i] != null)
            {
                m_loadInfoList[i].Clear();
                m_loadInfoList[i] = null;
            }
        }
    }

    m_curLoadingJob = null;
    m_loadInfoList = null;

    if (m_jobList != null)
    {
        for (int i = 0; i < m_jobList.Count; ++i)
        {
            WWWLoadingJob job = m_jobList[i];
            WWWManager.delWWWLoadingJob(ref job);
        }
        m_jobList.Clear();
    }
}

}  //class TextureLoader
