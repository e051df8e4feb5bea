/// <summary>
/// States in order: NORMAL is zero, HURT one and DIE two.
/// </summary>
public enum eStateType
{
    NORMAL, 
    HURT, 
    DIE, 
}
