/// <summary>
/// Game modes, numbered from one, so zero matches no named mode.
/// </summary>
public enum eGameType
{
    ROPE_DISTANCE = 1, 
    ROPE_GOLD, 
    SEA_SPEED, 
}
