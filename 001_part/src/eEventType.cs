/// <summary>
/// Interface event kinds: CLICK is zero and CHANGE is one.
/// </summary>
public enum eEventType
{
    CLICK, 
    CHANGE, 
}
