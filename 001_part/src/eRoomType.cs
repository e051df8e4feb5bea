/// <summary>
/// Room kinds: eNone is zero and Lobby is one.
/// </summary>
public enum eRoomType
{
    eNone, 
    Lobby, 
}
