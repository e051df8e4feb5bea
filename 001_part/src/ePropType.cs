/// <summary>
/// Prop kinds numbered one to four; zero has no name.
/// </summary>
public enum ePropType
{
    GOLD = 1, 
    GOAL, 
    HP, 
    GET_SKILL, 
    
}
