/*
 * Hands out WWWLoadingJob objects shared by name under reference counting, and builds the folder
 * and file paths they load from. Both getters lower-case the name and return the registered job
 * with one more reference, or create and register a new one. delWWWLoadingJob drops a reference;
 * when the last goes, it removes the entry and calls the job's non-public clear method through
 * reflection. The path helpers index m_szResourcePath with the integer value of eResourceType.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

public  class WWWManager
{
    private static bool m_bPatchError = false;


    /// <summary>
    /// Position i is the folder for eResourceType value i, so entries must stay in the enum's
    /// order; a value past the end throws IndexOutOfRangeException.
    /// </summary>
    private static string[] m_szResourcePath = {
        "/avatarBundles/",
        "/petBundles/",
        "/mapBundles/",
        "/bikeBundles/",
        "/musicBundles/",
        "/soundBundles/",
        "/gui/GUIData/",
        "/gui/image/",
        "/skillData/",			    
        "/Language/",
        "/EffectData/",
        "/item/",
        "/skillData/skillIcon/",
        "/skillData/stateIcon/",
        "/propData/",
        "/Data/"
  		};

    private class ReferenceJob
    {
        private WWWLoadingJob m_job;
        private int m_iRefCount;

        public ReferenceJob(WWWLoadingJob job)
        {
            m_job = job;
            // The creating caller holds the first reference.
            m_iRefCount = 1;
        }

        public WWWLoadingJob addRef()
        {
            ++m_iRefCount;
            return m_job;
        }

        /// <summary>
        /// 释放一个引用次数，如果最后一个引用次数也被释放，则返回true表明需要真正的释放该资源对象
        /// </summary>
        /// <returns></returns>
        public bool delRef()
        {
            --m_iRefCount;
            if (m_iRefCount <= 0)
                return true;
            return false;
        }

        public int RefCount
        {
            get { return m_iRefCount; }
        }

        public WWWLoadingJob Job
        {
            get { return m_job; }
        }
    }

    /// <summary>
    /// Keyed by lower-cased name only, so two requests with the same name share a job even when
    /// their folders or paths differ.
    /// </summary>
    private static Dictionary<string, ReferenceJob > m_jobDictionary = new Dictionary<string, ReferenceJob>();
  
	public static WWWLoadingJob getWWWLoadingJob( eResourceType assetType, eAssetType eType, string szName )
	{
        if (szName != null && 0 < szName.Length)
        {
            szName = szName.ToLower();
            // 如果已经存在该资源，则增加引用计数并返回指针
            if (m_jobDictionary.ContainsKey(szName))
                return m_jobDictionary[szName].addRef();

            // 不存在则添加
			string path = getWWWLoadingPath( assetType, szName, eAssetType.NUM );
			
			Debug.Log("[getWWWLoadingJob] " + path + " " + szName);

			// eAssetType.NUM is passed when building the path, so these jobs always load a
			// ".assetbundle" file; eType appears only in the warning below.
			WWWLoadingJob job = new WWWLoadingJob(path, szName);
			m_jobDictionary.Add(szName, new ReferenceJob(job));
			return job;
		}

       
        // Reached for a null or empty name, which gets no job and no dictionary entry.
        Debug.LogWarning("[!] error loading " + assetType + " - " + eType + " - " + szName);
       
		return null;
	}

    /// <summary>
    /// 直接从路径加载文件资源，不做任何路径计算
    /// </summary>
    /// <param name="szFullPath">路径</param>
    /// <param name="szName">名称</param>
    /// <returns></returns>
	public static WWWLoadingJob getWWWLoadingJob_File( string szFullPath, string szName)
	{
		if (szName != null && 0 < szName.Length)
		{
			szName = szName.ToLower();
			// 如果已经存在该资源，则增加引用计数并返回指针
			if (m_jobDictionary.ContainsKey(szName))
				return m_jobDictionary[szName].addRef();
			
			// 不存在则添加
             if (File.Exists(szFullPath))
             {
                 // File existence is checked only when a new job is created; a name already
                 // registered returns its job without that check.
                 WWWLoadingJob job = new WWWLoadingJob("file://" + szFullPath, szName);
                 m_jobDictionary.Add(szName, new ReferenceJob(job));
                 return job;
             }

             Debug.LogWarning("[!] file not exist " + szFullPath); 
		} 
		Debug.LogWarning("[!] error loading from file system: " + szName );
		
		return null;
	}

    /// <summary>
    /// 释放一个WWWLoadingJob资源， 将外部指针置空，
    /// </summary>
    /// <param name="job">WWWLoadingJob实例</param>
	public static void delWWWLoadingJob(ref WWWLoadingJob job )
	{
        if (null == job)
            return;

        // 如果该job已经被添加过，则减少引用计数
        // 如果需要真正的释放资源，则同时删除字典中的指针
        if (m_jobDictionary.ContainsKey(job.AssetName))
        {
            if (m_jobDictionary[job.AssetName].delRef())
            {
                Debug.LogWarning("[clear] " + job.AssetName);
                m_jobDictionary.Remove(job.AssetName);
                System.Type t = job.GetType();
                // Looked up by name at run time with NonPublic binding, because clear is not
                // public.
                MethodInfo method = t.GetMethod( "clear", BindingFlags.Instance | BindingFlags.NonPublic );
                method.Invoke(job, null);
            }
        }
        else
        {
            // A job missing from the dictionary is left untouched apart from nulling the caller's
            // variable.
            Debug.LogWarning("[!] not found ReferenceJob");
        }

        // 外部的job指针置空
        job = null;
	}

    /// <summary>
    /// 获得资源文件在资源服务器的相对路径
    /// </summary>
    /// <param name="eType">资源目录类型，请戳eResourceType，找到对应的类型目录</param>
    /// <returns></returns>
	public static string getResourceDirPath( eResourceType eType )
	{
		return m_szResourcePath[(int)eType];
	}

	public static string getResourceDirFullPath( eResourceType resourceType)
	{
		string szUrl;
		szUrl = m_szResourcePath[(int)resourceType];
		return szUrl;
	}

	public static string getResourcePersistentFullPath (eResourceType resourceType )
	{
		// Persistent-storage counterpart of getResourceDirPath: the same folder under
		// persistentDataPath.
		return Application.persistentDataPath +  m_szResourcePath[(int)resourceType];
	}

    /// <summary>
    /// 根据资源名，资源目录和资源类型获取资源路径
    /// </summary>
    /// <param name="resourceType">资源目录类型，请戳eResourceType，找到对应的类型目录</param>
    /// <param name="szName">资源名称</param>
    /// <param name="assetType">资源类型</param>
    /// <returns></returns>
	public static string getWWWLoadingPath( eResourceType resourceType, string szName, eAssetType assetType = eAssetType.NUM)
	{
	
		string type = null;
		// Only TEXT gives ".txt"; every other value, including the default NUM, gives
		// ".assetbundle".
		if (assetType == eAssetType.TEXT)
		{	
			type = ".txt";
		}
		else
		{
			type = ".assetbundle";
		}

		// For name "a" in the first folder, the result is streamingAssetsPath +
		// "/avatarBundles/a.assetbundle".
		if (m_bPatchError)
			return Application.streamingAssetsPath +  m_szResourcePath[(int)resourceType] + szName + type;
		else		
		    return Application.streamingAssetsPath +  m_szResourcePath[(int)resourceType] + szName + type;
    
	}

	public static string getPatchServerAddress()
    {
		return "ftp://127.0.0.1/Upload";
	
    }

    public static void SetPatchError()
    { 
        // Set once; nothing here clears it again.
        m_bPatchError = true;
		
	}

}
