/*
 * Starts downloading an asset bundle when constructed; the caller polls isDone until it returns
 * true, then getAsset gives the bundle's main asset, or null if the download failed.
 */
using UnityEngine;

public class WWWLoadingJob {

    private WWW m_www;
    private  string	m_szAssetName;
    private  Object	 m_object;
    private  string m_szUrl = string.Empty;
 
    public string AssetName
    {
        get { return m_szAssetName; }
    }

    public WWWLoadingJob(string szUrl, string szAssetName)
    {
        // A null or empty URL leaves m_www null, so isDone reports done at once and getProgress
        // returns 1.
        if(szUrl == null || szUrl.Length <= 0 )
        {
            return;
        }
        m_szUrl = szUrl;
        m_szAssetName = szAssetName;
        m_www = new WWW(szUrl);
    }

    ~WWWLoadingJob(){}

    private void clear()
    {
        if(m_www != null)
        {
            if(m_www.error == null)
            {
                if (null != m_www.assetBundle)
                {
                    m_www.assetBundle.Unload(true);
                }
            }
            m_www = null;
        }
    
    }

    public bool isDone()
    {
        if(m_www == null)
        {
            Debug.LogWarning("[WWWLoadingJob] www null " + m_szUrl);
            return true;
        }
        // The error is checked before isDone, so a failed download never reaches the assetBundle
        // read below.
        if( m_www.error != null )
        {
            Debug.LogWarning("[WWWLoadingJob] loading error " + m_szAssetName + "\n" + m_www.error);
            Debug.LogWarning(m_szUrl);
            m_object = null;
            return true;
        }
        // m_object is set only here, so getAsset returns null until isDone has returned true.
        if(m_www.isDone)
        {
            m_object = m_www.assetBundle.mainAsset;
            return true;
        }
        return false;
    }

    public float getProgress()
    {
        if(m_www == null)
        {
            return 1.0f;
        }
        return m_www.progress;
    }

    // when getting here, it assumes that the loading is completed
    public Object getAsset()
    {
        return m_object;
    }
}
