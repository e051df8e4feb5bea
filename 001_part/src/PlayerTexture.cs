/*
 * Renders a character prefab off screen into a texture and draws it as a GUI element. SetPlayer
 * instantiates the prefab on a given layer and sets up an orthographic camera that sees only that
 * layer; Draw, called from OnGUI, paints the result into the stored rect.
 */
using UnityEngine;

public class PlayerTexture : MonoBehaviour
{
    GameObject go;
    GameObject targetGo;
    RenderTexture tex;
    public Rect rect;
	void Start ()
    {
	}

    public void SetPlayer(string szName, Rect rectTmp, int iLayer)
    {
        rect = rectTmp;

        Object prefab = Resources.Load("Character/Prefab/" + szName);
        if (null == prefab)
        {
            Debug.LogError("null Character/Prefab/" + szName);
            Destroy(this);
            return;
        }
        targetGo = Instantiate(prefab) as GameObject;
        if (null != targetGo)
        {
            targetGo.layer = iLayer;
        }

        // The texture and camera aspect both match the rect, so the image is not stretched. The
        // camera sits at the origin facing along negative Z and sees 5 units tall and 50 deep.
        tex = new RenderTexture((int)rect.width, (int)rect.height, 16, RenderTextureFormat.ARGB32);
        go = new GameObject("cam_layer" + iLayer);
        Camera cam = go.AddComponent<Camera>();
        go.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        cam.orthographic = true;
        cam.orthographicSize = 2.5f;
        cam.cullingMask = 1 << iLayer;
        cam.farClipPlane = 50;
        cam.aspect = rect.width / rect.height;
        cam.targetTexture = tex;

    }

    public void Draw()
    {
        GUI.DrawTexture(rect, tex);
    }

    /// <summary>
    /// Removes the camera, character and render texture this component created.
    /// </summary>
    void OnDestroy()
    {
        Destroy(go);
        Destroy(targetGo);
        Destroy(tex);
    }
}
