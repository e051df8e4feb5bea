/*
 * Plain record of one game mode's map settings: display name, distance, picture, candidate level
 * IDs, note indices with their pictures, and HUD text and texture. MapDataManager fills these
 * records from a text table.
 */
using UnityEngine;

public class MapData {
    public eGameType eType = eGameType.ROPE_DISTANCE;
    public string szName = string.Empty;
    public int iDist;
    public string szPicName = string.Empty;
    public int[] ariLevelID;
    public int[] ariNoteIndex;
    public string[] ariNotePicName;
    public string szHudTex = string.Empty;
    public string szHudText = string.Empty;

    public MapData() { }
    
    /// <summary>
    /// The parameters take hudText before hudTex, while the fields are assigned in the other order.
    /// </summary>
    public MapData(string name, eGameType eModeType, int dist, string szPic, int[] arLevel
                   , int[] arNote, string[] arNotePic, string hudText, string hudTex)
    {
        szName = name;
        eType = eModeType;
        iDist = dist;
        szPicName = szPic;
        ariNoteIndex = arNote;
        ariNotePicName = arNotePic;
        ariLevelID = arLevel;
		szHudTex = hudTex;
		szHudText = hudText;
    }
}
