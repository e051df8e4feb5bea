/*
 * Loads two tab-separated text tables through WWW when the component starts and keeps them in
 * static dictionaries. Skill materials load first, then skills, whose two material columns are
 * looked up by ID in the material table. Both loaders share the same download, error check, empty
 * check and line parsing steps. Other code reads the results through the static GetSkill once
 * loading has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 技能信息类
/// </summary>
public class Skill
{
    // ID
    public int iID;

    // 技能材料
    public SkillMaterial[] arMaterial;

    // 两个特效
    public eEffectName eCastEffect;	// 施放特效
    public eEffectName eFlyEffect;	// 飞行特效

    public eEffectName eHitEffect;	// 击中特效

    /// <summary>
    /// Always builds two material slots; either slot holds null when its ID was missing from the
    /// material table at load time.
    /// </summary>
    public Skill(	int id, 
					SkillMaterial mat1,
					SkillMaterial mat2,
					eEffectName eCast, 
					eEffectName eEfFly, 
					eEffectName eEfHit)
    {
        iID = id;
        arMaterial = new SkillMaterial[2];
        arMaterial[0] = mat1;
        arMaterial[1] = mat2;
        eCastEffect = eCast;
        eFlyEffect = eEfFly;
        eHitEffect = eEfHit;
    }
}

public class PropManager : MonoBehaviour 
{
    private static Dictionary<int, Skill> m_dSkill;	// 技能资源
	private static Dictionary<int, SkillMaterial> m_dSkillMaterial; // 技能材料资源

    /// <summary>
    /// The material load must finish before the skill load starts, because loadSkillData resolves
    /// material IDs through GetMaterial, which reads m_dSkillMaterial.
    /// </summary>
    IEnumerator Start()
    {
		// 先加载技能材料资源
		yield return StartCoroutine(loadSkillMaterialData()); 

		// 后加载技能资源
		yield return StartCoroutine(loadSkillData());  
    }
	
	///<summary>加载技能材料资源</summary>
	IEnumerator loadSkillMaterialData()
    {
		// 创建技能字典
		m_dSkillMaterial = new Dictionary<int, SkillMaterial>();
		
        string szWWWPath = WWWManager.getWWWLoadingPath(eResourceType.DATA, "SkillMaterialData", eAssetType.TEXT);
		
		WWW www = new WWW(szWWWPath);
		Debug.Log("[PropManager] loading SkillMaterialData path = " + szWWWPath);
		if (www == null)
		{
			Debug.LogWarning("[PropManager] null www");
			yield return true;
			yield break;
		}
		// Polls once per frame until the download finishes; Unity treats the yielded bool only as
		// a one-frame wait.
		while (!www.isDone)
			yield return false;

		// A download error or empty text ends this coroutine early with an empty dictionary, and
		// Start still goes on to the skill load.
		if (www.error != null)
		{
			Debug.LogWarning("[PropManager] loading SkillMaterialData error = " + www.error);
			yield return true;
			yield break;
		}
		string szContext = www.text;
		if (szContext == null || szContext.Length == 0)
		{
			Debug.Log("[PropManager] loaded SkillMaterialData text empty " + szContext);
			yield return true;
			yield break;
		}

		// 分割处理
		string [] szLines = szContext.Split('\n');
		// Carriage returns are stripped, so LF and CRLF files both parse, and column 1 is never
		// read. A line with too few columns, such as the empty one after a trailing newline, logs
		// a warning. A line whose numbers fail to parse is skipped silently.
		foreach (string szLine in szLines)
		{
			string szTmp = szLine.Replace("\r", string.Empty);
			string [] szSplit = szTmp.Split('\t');

			// ID
			int iID = 0;
			int iType = 0;
			int iValue = 0;
			int iTime = 0;

			// For example, "3\tx\t1\t50\t2" gives ID 3, type 1 cast to eSkillType, value 50 and
			// time 2. A repeated ID makes Dictionary.Add throw.
			if (null != szSplit && szSplit.Length > 4)
			{
				// id
				if (int.TryParse(szSplit[0], out iID)
					&& int.TryParse(szSplit[2], out iType)
					&& int.TryParse(szSplit[3], out iValue)
					&& int.TryParse(szSplit[4], out iTime))
				{
					// 技能类型
					eSkillType eType = (eSkillType) iType;

					// 添加字典
					m_dSkillMaterial.Add(iID, new SkillMaterial(iID, eType, iValue, iTime));
					Debug.Log("add skillMat " + iID + " eType " + eType + " iTime " + iTime);
				}
			}
			else
			{
				Debug.LogWarning("[PropManager] parse SkillMaterialData error. line: " + szLine);
			}
		}
    }

	///<summary>加载技能资源</summary>
	IEnumerator loadSkillData()
    {
		// 创建技能字典
		m_dSkill = new Dictionary<int, Skill>();
		
        string szWWWPath = WWWManager.getWWWLoadingPath(eResourceType.DATA, "SkillData", eAssetType.TEXT);
		
		WWW www = new WWW(szWWWPath);
		Debug.Log("[PropManager] loading SkillData path = " + szWWWPath);
		if (www == null)
		{
			Debug.LogWarning("[PropManager] null www");
			yield return true;
			yield break;
		}
		while (!www.isDone)
			yield return false;

		if (www.error != null)
		{
			Debug.LogWarning("[PropManager] loading SkillData error = " + www.error);
			yield return true;
			yield break;
		}
		string szContext = www.text;
		if (szContext == null || szContext.Length == 0)
		{
			Debug.Log("[PropManager] loaded SkillData text empty " + szContext);
			yield return true;
			yield break;
		}

		// 分割处理
		string [] szLines = szContext.Split('\n');
		foreach (string szLine in szLines)
		{
			string szTmp = szLine.Replace("\r", string.Empty);
			string [] szSplit = szTmp.Split('\t');

			// ID
			int iID = 0;
			
			// 材料ID	// 两个
			int iMat1 = 0;
			int iMat2 = 0;
			
			// 特效
			int iEffectCast = 0;
			int iEffectFly = 0;
			int iEffectHit = 0;
			// A skill line needs seven columns: ID, an unread column, two material IDs, then the
			// cast, fly and hit effect numbers that EffectManager.GetEffectEnum maps.
			if (null != szSplit && szSplit.Length > 6)
			{
				// id
				if (int.TryParse(szSplit[0], out iID)
					&& int.TryParse(szSplit[2], out iMat1)
					&& int.TryParse(szSplit[3], out iMat2)
					&& int.TryParse(szSplit[4], out iEffectCast)
					&& int.TryParse(szSplit[5], out iEffectFly)
					&& int.TryParse(szSplit[6], out iEffectHit))
				{
					// 特效枚举
					eEffectName eCast = EffectManager.GetEffectEnum(iEffectCast);
					eEffectName eFly = EffectManager.GetEffectEnum(iEffectFly);
					eEffectName eHit = EffectManager.GetEffectEnum(iEffectHit);
					
					// 技能材料
					SkillMaterial mat1 = GetMaterial(iMat1);
					// An unknown material ID yields null, and the skill is still added.
					SkillMaterial mat2 = GetMaterial(iMat2);
					
					// 添加字典
					m_dSkill.Add(iID, new Skill(iID, mat1, mat2, eCast, eFly,eHit));
					Debug.Log("add skill " + iID + " mat1:" + mat1 + " mat2:" + mat2 + " " + eCast + "," + eFly + "," + eHit);
				}
			}
			else
			{
				Debug.LogWarning("[PropManager] parse SkillData error. line: " + szLine);
			}
		}
    }

	///<summary>查找技能材料</summary>
	private static SkillMaterial GetMaterial(int iID)
	{
		if (m_dSkillMaterial.ContainsKey(iID)) {
			return m_dSkillMaterial[iID];
		}
		return null;
	}
	
	///<summary>查找技能</summary>
	public static Skill GetSkill(int iID)
	{
		// Returns null for an unknown ID, and throws if called before loadSkillData has created
		// m_dSkill.
		if (m_dSkill.ContainsKey(iID)) {
			return m_dSkill[iID];
		}
		return null;
	}
}
