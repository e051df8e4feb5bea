/// <summary>
/// Shared enumerations for network connection events, asset categories, sound names, bike control
/// inputs and cook animation states. Three of them end in NUM, which equals the count of entries
/// before it.
/// </summary>
public enum ENetEventID
{
    eNE_None = 0,
    eNE_Connected,
    eNE_Disconnected,
    eNE_ConnectError,
}

public enum eAssetType
{
    SKINNEDMESH = 0,
    MESH,
    MATERIAL,
    TEXTURE,
    SKELETON,
    ANIMATION,
    ACCESSORY,
    PARTICLE,
    MUSIC,
    SOUND,
    TEXT,
    BIKE,
    NUM,
}

public enum eAudioName
{
    CLICK = 0,
    LEVEL_UP,
    HIT,
    WAVE,
    GOLD,
    HURRAY,
    WIN,
    LOSS,
    DUCE,
    UI_CLICK,
    READY,
    GO,
    NONE,
    NUM,
}

public enum eBikeButton
{
    STEM = 0,
    WHEEL,
    L_BREAK,
    R_BREAK,
    BAR,
    L_LEFT,
    L_UP,
    L_DOWN,
    L_RIGHT,
    R_LEFT,
    R_UP,
    R_DOWN,
    R_RIGHT,
    NONE,
}

public enum eCookerState
{
    NORMAL = 0,
    IDLE,
    WAVE,
    WAVE_HARD,
    SPOON,
    SPOON_HARD,
    HURRAY,
    NUM,
}
