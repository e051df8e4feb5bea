/*
 * Stores one bike's calibration as a plain text file of thirteen integers, one per line, named
 * after the bike ID. Save writes the fields in a fixed order and then calls Load, which reads them
 * back in the same order. Load also works on its own to check whether a calibration exists: it
 * returns false when the file is missing, short or can't be parsed.
 */
using UnityEngine;
using System;
using System.IO;

public class BikeCalibratePersist
{
    public int m_iMinSteering;
    public int m_iMaxSteering;
    public int m_iMidSteering;

    public int m_iMinLeftBreak;
    public int m_iMaxLeftBreak;

    public int m_iBtnLUpID;
    public int m_iBtnLLeftID;
    public int m_iBtnLRightID;
    public int m_iBtnLDownID;

    public int m_iBtnRUpID;
    public int m_iBtnRLeftID;
    public int m_iBtnRRightID;
    public int m_iBtnRDownID;

    public BikeCalibratePersist()
    {
    }
    
    public void Save(string szBikeID)
    {
        string szPath = GetPersistFilePath(szBikeID);
        // The order is min and max steering, min and max brake, the four left button IDs, the four
        // right button IDs, and centre steering last. Load's indices 0 to 12 must follow the same
        // order.
        string szData = m_iMinSteering + "\n" + m_iMaxSteering + "\n" + m_iMinLeftBreak + "\n" + m_iMaxLeftBreak + "\n"
                                + m_iBtnLUpID + "\n" + m_iBtnLLeftID + "\n" + m_iBtnLRightID + "\n" + m_iBtnLDownID + "\n"
                                + m_iBtnRUpID + "\n" + m_iBtnRLeftID + "\n" + m_iBtnRRightID + "\n" + m_iBtnRDownID + "\n"
                                + m_iMidSteering;

        // A failed write is logged but not rethrown; the fields keep the new values and no older
        // file is read back over them.
        try
        {
            Debug.Log("Write calibration data to file : " + szData);
            File.WriteAllText(szPath, szData);

        }
        catch (Exception e)
        {
            Debug.Log("Write calibration data failed, Exception: " + e.Message);
            return;
        }
        Debug.Log("----------------- save ---------------");
        Debug.Log(szData);
        // Reloads the file, so these fields match what is actually on disk.
        Load(szBikeID);
        
    }

    public bool Load(string szBikeID)
    {
        string szPath = GetPersistFilePath(szBikeID);
        FileInfo info = new FileInfo(szPath);
        // No file means no calibration, and the fields are left as they are.
        if (!info.Exists)
        {
            Debug.Log("Found no calibration data : " + szPath);
            return false;
        }

        bool bSucc = false;

        try
        {
            string szContent = File.ReadAllText(szPath);
            Debug.Log("----------------- load ---------------");
            Debug.Log(szContent);
            // With no trailing newline, the thirteen values split into exactly thirteen entries;
            // any entries beyond index 12 are ignored.
            string[] ariData  = szContent.Split('\n');
            // Thirteen entries are read, so a shorter file changes no field and returns false.
            if (ariData.Length >= 13)
            {
                // A value that int.Parse rejects throws into the catch. The fields before it are
                // already overwritten, the rest are unchanged, and Load returns false.
                m_iMinSteering = int.Parse(ariData[0]);
                m_iMaxSteering = int.Parse(ariData[1]);
                m_iMinLeftBreak = int.Parse(ariData[2]);
                m_iMaxLeftBreak = int.Parse(ariData[3]);
                m_iBtnLUpID = int.Parse(ariData[4]);
                m_iBtnLLeftID = int.Parse(ariData[5]);
                m_iBtnLRightID = int.Parse(ariData[6]);
                m_iBtnLDownID = int.Parse(ariData[7]);
                m_iBtnRUpID = int.Parse(ariData[8]);
                m_iBtnRLeftID = int.Parse(ariData[9]);
                m_iBtnRRightID = int.Parse(ariData[10]);
                m_iBtnRDownID = int.Parse(ariData[11]);
                m_iMidSteering = int.Parse(ariData[12]);

                bSucc = true;

            }
        }
        catch (Exception e)
        {
            Debug.Log("Load calibration data failed: " + szPath + ", Exception: " + e.Message);
        }

        return bSucc;
    }

    /// <summary>
    /// Each bike ID gets its own file; a null ID concatenates as empty, giving "cali.dat".
    /// </summary>
    public string GetPersistFilePath(string szBikeID) 
    {
        // The file sits inside persistentDataPath, e.g. ".../files/cali" + ID + ".dat".
        string szPath = Path.Combine(Application.persistentDataPath, "cali" + szBikeID + ".dat");
        return szPath;
    }
}
