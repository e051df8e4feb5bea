/// <summary>
/// Skill kinds, from FREEZE at zero to SHOCK at five; NUM is six.
/// </summary>
public enum eSkillType
{
    FREEZE, 
    FAST, 
    SLOW, 
    SUPER, 
    STUCK, 
    SHOCK, 
    NUM, 
}
