/// <summary>
/// Login states numbered one to three; zero has no name.
/// </summary>
public enum eLoginState
{
    eNoAcc = 1, 
    eAuthOK, 
    eNoChar, 
    
}
