/// <summary>
/// Kinds of GUI control: label is zero, button one, text field two.
/// </summary>
public enum eGUIUtilityType
{
    LABEL, 
    BUTTON, 
    TEXT_FIELD, 
}
