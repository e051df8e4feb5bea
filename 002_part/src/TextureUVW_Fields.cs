using UnityEngine;

// The fields of the TextureUVW scripts: the sheet layout and speeds are set in the inspector, the
// rest is kept between frames.

public partial class TextureUVW
{
    public int uvAnimationTileX;
    public int uvAnimationTileY;
    public float framesPerSecond;
    private float fStartTime;
}

public partial class TextureUVW_Animation
{
    public int uvAnimationTileX;
    public int uvAnimationTileY;
    public float framesPerSecond;
    public float UVMapX;
    public float UVMapY;
}

public partial class TextureUVW_IllumAnimation
{
    public int uvAnimationTileX;
    public int uvAnimationTileY;
    public float framesPerSecond;
    public float UVMapX;
    public float UVMapY;
}

public partial class TextureUVW_Loop
{
    public int uvAnimationTileX;
    public int uvAnimationTileY;
    public float fLoopTime;
    private float fRatio;
    private float fStartTime;
    private Material mat;
}

public partial class TextureUVW_Move
{
    public float scrollSpeed;
}
