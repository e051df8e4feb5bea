/// <summary>
/// GUI layers, numbered from NOTIFY at zero to NORMAL at eleven.
/// </summary>
public enum eGUILayer
{
    NOTIFY, 
    MESSAGE, 
    CONGRATULATION, 
    NAME_CARD, 
    UI, 
    HEART, 
    COOKER, 
    FIRE, 
    DISH_UPPER, 
    MONSTER, 
    DISH, 
    NORMAL, 
}
