using UnityEngine;

[System.Serializable]
public partial class TextureUVW_Animation : MonoBehaviour
{
    public TextureUVW_Animation()
    {
        uvAnimationTileX = 24; //Here you can place the number of columns of your sheet.
        uvAnimationTileY = 1; //Here you can place the number of rows of your sheet.
        framesPerSecond = 10.0f;

        UVMapX = 0.1f;
        UVMapY = 0.1f;
    }

    void Update()
    {
        Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);

        // The offset grows without wrapping, so UVMapX is texture widths per second; 0.1 makes one
        // full pass every 10 seconds.
        float uOffset = Time.time * UVMapX;
        float vOffset = Time.time * UVMapY;

        renderer.material.SetTextureOffset("_MainTex", new Vector2(uOffset, vOffset));
        renderer.material.SetTextureScale("_MainTex", size);

    }
}
