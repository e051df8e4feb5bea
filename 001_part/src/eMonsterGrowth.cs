/// <summary>
/// Growth stages in order, from EGG at zero to ADULT at four; NUM is five.
/// </summary>
public enum eMonsterGrowth
{
    EGG, 
    EGG_1, 
    EGG_2, 
    CHILD, 
    ADULT, 
    NUM, 
}
