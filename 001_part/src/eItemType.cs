/// <summary>
/// Item kinds numbered one to seven; zero has no name.
/// </summary>
public enum eItemType
{
    GOLD = 1, 
    BARRIER, 
    PROP_FAST, 
    PROP_SLOW, 
    PROP_FREEZE, 
    FINISH, 
    HEART, 
}
