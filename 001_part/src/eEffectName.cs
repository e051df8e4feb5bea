/// <summary>
/// Effect names, starting with NONE at zero. NUM is twenty-one, the count of every entry declared
/// before it, NONE included.
/// </summary>
public enum eEffectName
{
    NONE, 
    HEAD_HIT, 
    CAST_SKILL, 
    GET_GOLD, 
    ICE_BALL, 
    FIRE_BALL, 
    ICE_BALL_FLY, 
    FIRE_BALL_FLY, 
    DROP_BARRIER, 
    FAST, 
    WIN, 
    LOSS, 
    HEART_BURST, 
    STAR_BURST, 
    WATER_LEFT, 
    WATER_RIGHT, 
    SLOW, 
    APPLY_SKILL, 
    GAIN_SKILL, 
    HEAL, 
    SECOND_JUMP, 
    NUM, 
}
