/// <summary>
/// Music tracks; NUM is two, the count of tracks declared before it.
/// </summary>
public enum eMusicName
{
    MUSIC_MAIN, 
    MUSIC_GAME_1, 
    NUM, 
}
