/// <summary>
/// Names for GUI screens and widgets, numbered from LOGIN at zero. NUM is twenty-six, the count of
/// names declared before it, so it can size arrays indexed by these values.
/// </summary>
public enum eGUIName
{
    LOGIN, 
    MENU, 
    RESULT, 
    GAME_README, 
    CREATE_CHAR, 
    MATCH, 
    BikeCalibrate, 
    GAME_HUD, 
    BTN_HINT, 
    ALERT, 
    RACE_MENU, 
    MONSTER_CONTROLLER, 
    MONSTER, 
    MONSTER_RECT, 
    GAME, 
    INPUT_CORRECTION_KEYBOARD, 
    BIKE_INPUT, 
    DISH, 
    PUSH_BUTTON, 
    MESSAGE, 
    VALUE_BAR, 
    NAME_CARD, 
    NAME_CARD_2, 
    CONGRATULATION, 
    PAN_UPPER, 
    DORLATRO_LOGIN,
    NUM, 
}
