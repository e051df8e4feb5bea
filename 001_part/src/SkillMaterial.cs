/*
 * Plain record of one skill entry: its ID, skill type, effect value and duration, set once in the
 * constructor.
 */
using UnityEngine;

public class SkillMaterial {
    public int iID;
    public eSkillType eType;
    public int iValue;
    public int iDuration;

    public SkillMaterial(int id, eSkillType eNum, int value, int dura) {
        iID = id;
        eType = eNum;
        iValue = value;
        iDuration = dura;
    }
}
