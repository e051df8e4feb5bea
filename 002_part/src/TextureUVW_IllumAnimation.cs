using UnityEngine;

[System.Serializable]
public partial class TextureUVW_IllumAnimation : MonoBehaviour
{
    public TextureUVW_IllumAnimation()
    {
        uvAnimationTileX = 24; //Here you can place the number of columns of your sheet.
        uvAnimationTileY = 1; //Here you can place the number of rows of your sheet.
        framesPerSecond = 10.0f;

        UVMapX = 0.1f;
        UVMapY = 0.1f;
    }

    void Start()
    {
        // With no _Illum property there is nothing to scroll, so the component turns itself off
        // and Update never runs.
        if (!renderer.material.HasProperty("_Illum"))
            enabled = false;
    }

    void Update()
    {
        Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);

        float uOffset = Time.time * UVMapX;
        float vOffset = Time.time * UVMapY;

        // Only the glow texture moves here; _MainTex is left alone.
        renderer.material.SetTextureOffset("_Illum", new Vector2(uOffset, vOffset));
        renderer.material.SetTextureScale("_Illum", size);
    }
}
