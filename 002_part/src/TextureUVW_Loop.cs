using UnityEngine;

[System.Serializable]
public partial class TextureUVW_Loop : MonoBehaviour
{
    public TextureUVW_Loop()
    {
        uvAnimationTileX = 24; //Here you can place the number of columns of your sheet.
        uvAnimationTileY = 1; //Here you can place the number of rows of your sheet.
        fLoopTime = 10.0f;
        fRatio = 10;
    }

    void Awake()
    {
        // Negated so NaN is clamped too; the floor keeps the division below finite.
        if (!(fLoopTime >= 0.1f))
            fLoopTime = 0.1f;

        fRatio = 1.0f / fLoopTime;

        fStartTime = Time.time;

        if (null == renderer)
            enabled = false;
        else
        {
            mat = renderer.material;
            if (null == mat)
                enabled = false;
        }
    }

    void Update()
    {
        // The offset runs 0 to 1 in each loop: with a 10 s loop, 14 s in gives 0.4.
        float uOffset = Mathf.Repeat(Time.time - fStartTime, fLoopTime) * fRatio;
        float vOffset = 0;
        Vector2 offset = new Vector2(uOffset, vOffset);
        mat.SetTextureOffset("_MainTex", offset);
    }
}
