/*
 * Draws five flickering flame sprites whose size and position follow the bike wheel rate. Init
 * loads three flame textures through a TextureLoader and precomputes, for each flame, a small
 * rect, a large rect, a tilt angle and a pivot. The component starts disabled, and StartFire turns
 * it on or off. While it is enabled, Update derives each flame's drawn rect from the wheel rate
 * and re-rolls which texture each flame shows. OnGUI then draws the flames rotated. DestroyUI
 * nulls the texture array, which makes both drawing and input handling skip their work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIFire : GUIBase
{
    TextureLoader       m_loader;
    public Rect[]       arRCurrentFire;
    public Rect[]       arRMaxFire;
    public Rect[]       arRMinFire;
    public Vector2[]    arvRotateCenter;
    public float[]      arfRotateAngle;
    public int[]        m_ariCurrentFire;

    public float        fNextFireTime             = 0;
    public float        fRate;

    public Texture2D[]  arFireTex;
    public override IEnumerator    Init(CInitData data)
    {
        m_rWindow.x         = -Screen.width;
        m_rWindow.width     = Screen.width;
        m_rWindow.height    = Screen.height;
        Debug.LogError("init fire");
        m_loader            = gameObject.AddComponent<TextureLoader>();

        arFireTex           = new Texture2D[3];

        // The last argument is handed back to SetTexture as iIndex and chooses the slot in
        // arFireTex, so the three requests fill slots 0, 1 and 2.
        m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "egg_fire01",   SetTexture, 0);
        m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "egg_fire02",   SetTexture, 1);
        m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, "egg_fire03",   SetTexture, 2);

        arRCurrentFire  = new Rect[5];
        arRMaxFire      = new Rect[5];

        // Each rect is built from the screen centre and the screen height, so the layout scales
        // with height; on a 1920x1080 screen, flame 0's large rect is at x 668.4, y 756 and
        // measures 216 x 237.6.
        arRMaxFire[0] = new Rect(0.5f*Screen.width - 0.27f*Screen.height, 0.70f*Screen.height, 0.20f*Screen.height, 0.22f*Screen.height);
        arRMaxFire[1] = new Rect(0.5f*Screen.width + 0.12f*Screen.height, 0.70f*Screen.height, 0.20f*Screen.height, 0.22f*Screen.height);
        arRMaxFire[2] = new Rect(0.5f*Screen.width + 0.01f*Screen.height, 0.72f*Screen.height, 0.20f*Screen.height, 0.22f*Screen.height);
        arRMaxFire[3] = new Rect(0.5f*Screen.width - 0.19f*Screen.height, 0.73f*Screen.height, 0.20f*Screen.height, 0.22f*Screen.height);
        arRMaxFire[4] = new Rect(0.5f*Screen.width - 0.10f*Screen.height, 0.75f*Screen.height, 0.20f*Screen.height, 0.22f*Screen.height);

        arRMinFire      = new Rect[5];

        // The small rects are squares of 0.04 of the screen height; on 1920x1080, flame 0 sits at
        // (776.4, 918) and is 43.2 px on each side.
        arRMinFire[0] = new Rect(0.5f*Screen.width - 0.17f*Screen.height, 0.85f*Screen.height, 0.04f*Screen.height, 0.04f*Screen.height);
        arRMinFire[1] = new Rect(0.5f*Screen.width + 0.11f*Screen.height, 0.85f*Screen.height, 0.04f*Screen.height, 0.04f*Screen.height);
        arRMinFire[2] = new Rect(0.5f*Screen.width + 0.05f*Screen.height, 0.87f*Screen.height, 0.04f*Screen.height, 0.04f*Screen.height);
        arRMinFire[3] = new Rect(0.5f*Screen.width - 0.09f*Screen.height, 0.87f*Screen.height, 0.04f*Screen.height, 0.04f*Screen.height);
        arRMinFire[4] = new Rect(0.5f*Screen.width - 0.02f*Screen.height, 0.88f*Screen.height, 0.04f*Screen.height, 0.04f*Screen.height);

        m_ariCurrentFire    = new int[5];

        // Tilt in degrees for each flame, matched by index to the rect arrays.
        arfRotateAngle      = new float[]{ -10.0f, 10.0f, 5.0f, -5.0f, 0.0f };
        arvRotateCenter     = new Vector2[5];
        for (int i = 0; i < 5; ++i)
        {
            // The pivot is the centre of the small rect, so a flame tilts around the same point at
            // any size; on 1920x1080, flame 0 pivots at (798, 939.6).
            arvRotateCenter[i] = new Vector2(arRMinFire[i].x + arRMinFire[i].width*0.5f, arRMinFire[i].y + arRMinFire[i].height*0.5f);
        }

        // Keeps Update and OnGUI from running until StartFire(true) is called.
        enabled             = false;
        yield break;
    }

    public override void StartUI( CStartData data )
    {
    }

    private void SetTexture( Texture2D tex, int iIndex )
    {
        arFireTex[iIndex] = tex;
    }

    protected void Update()
    {
        CheckBikeInput();
    }

    public override void OnGUI()
    {
        GUI.depth = 7;
        if (null != arFireTex)
        {
            Matrix4x4 mOrig = GUI.matrix;
            for (int i = 0; i < arRCurrentFire.Length; ++i)
            {
                // RotateAroundPivot alters GUI.matrix; restoring mOrig after each draw stops one
                // flame's angle from adding onto the next.
                GUIUtility.RotateAroundPivot(arfRotateAngle[i], arvRotateCenter[i]);
                // The stored indices run from 0 to arFireTex.Length - 1, because the integer
                // Random.Range excludes its upper bound.
                GUI.DrawTexture(arRCurrentFire[i], arFireTex[m_ariCurrentFire[i]]);
                GUI.matrix = mOrig;
            }
        }
    }

    protected override void CheckBikeInput()
    {
        if (null != arFireTex)
        {
            base.CheckBikeInput();

            fRate = Main.g_bikeInput.GetWheelRate();
            for (int i = 0; i < arRCurrentFire.Length; ++i)
            {
                // Each rect is recomputed from its fixed small and large rects and the current
                // wheel rate, so nothing carries over from earlier frames.
                arRCurrentFire[i] = Tools.LerpRect(arRMinFire[i], arRMaxFire[i], fRate );
            }

            // Flicker happens at random gaps of 0.05 to 0.15 s, and each roll picks a texture for
            // every flame independently.
            if (Time.time > fNextFireTime)
            {
                for (int i = 0; i < 5; ++i)
                {
                    m_ariCurrentFire[i] = Random.Range(0, arFireTex.Length);
                }
                fNextFireTime = Time.time + Random.Range(0.05f, 0.15f);
            }
        }
    }

    public override void EndUI()
    {

        enabled = false;
    }

    public override void DestroyUI()
    {
        Destroy(m_loader);
        m_loader    = null;
        // With the array null, both OnGUI and CheckBikeInput skip their work.
        arFireTex   = null;
    }

    public void StartFire(bool bIsFire)
    {
        enabled = bIsFire;
    }
}
