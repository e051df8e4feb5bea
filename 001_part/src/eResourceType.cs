/// <summary>
/// Resource categories, starting with AVATAR at zero; NUM is sixteen, the count of categories
/// before it.
/// </summary>
public enum eResourceType
{
    AVATAR, 
    PET, 
    MAP, 
    BIKE, 
    MUSIC, 
    SOUND, 
    GUI_DATA, 
    GUI_TEXTURE, 
    SKILL, 
    LANGUAGE, 
    EFFECT, 
    ITEM, 
    SKILL_ICON, 
    STATE_ICON, 
    PROP, 
    
    DATA, 
    NUM, 
}
