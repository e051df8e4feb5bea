/*
 * Flips through sprite-sheet tiles on the main texture, picking the tile from the time since Awake
 * on each frame.
 */
using UnityEngine;

[System.Serializable]
public partial class TextureUVW : MonoBehaviour
{
    public TextureUVW()
    {
        uvAnimationTileX = 24;
        uvAnimationTileY = 1;
        framesPerSecond = 10.0f;
    }

    void Awake()
    {
        fStartTime = Time.time;
    }

    void Update()
    {
        int index = (int)((Time.time - fStartTime) * framesPerSecond);
        // At 24 by 1 tiles and 10 fps, 2.5 seconds gives frame 25, which wraps to tile 1.
        index = index % (uvAnimationTileX * uvAnimationTileY);

        Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);

        int uIndex = index % uvAnimationTileX;
        int vIndex = index / uvAnimationTileX;

        Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);

        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }
}
