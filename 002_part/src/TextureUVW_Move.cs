/*
 * Scrolls the main texture sideways, its offset growing with total game time at scrollSpeed per
 * second.
 */
using UnityEngine;

[System.Serializable]
public partial class TextureUVW_Move : MonoBehaviour
{
    public TextureUVW_Move()
    {
        scrollSpeed = 0.1f;
    }

    void Update()
    {
        float offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
