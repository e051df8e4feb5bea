/// <summary>
/// Supported languages; NUM is two, the count of languages before it.
/// </summary>
public enum eLanguageType
{
    CHINESE, 
    ENGLISH, 
    NUM, 
}
