using UnityEngine;

public class rotateTextureTest : MonoBehaviour {

    public Texture2D tex;
    float rotAngle = 0;
    public Rect rGroup;
    Vector2 pivotPoint;
    Rect rect;

	// Use this for initialization
	void Start () {
        pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
        // Centres the texture on the screen, with the group and the texture rect both sized to the
        // texture; the texture rect is inside the group, so it starts at the group's corner.
        rGroup = new Rect(pivotPoint.x - tex.width * 0.5f, pivotPoint.y - tex.height * 0.5f, tex.width, tex.height);
        rect = new Rect(0, 0, tex.width, tex.height);
        
	}
	
	void OnGUI () {


        // RotateAroundPivot changes GUI.matrix, so the matrix is restored to keep the button below
        // unrotated.
        Matrix4x4 backup;

        backup = GUI.matrix;
        
        GUIUtility.RotateAroundPivot(rotAngle, pivotPoint);
        GUI.BeginGroup(rGroup);
        GUI.DrawTexture(rect, tex);
        GUI.EndGroup();

        GUI.matrix = backup;

        if (GUI.Button(new Rect(Screen.width / 2 - 25, Screen.height / 2 - 25, 50, 50), "Rotate"))
        {
            // Each click rotates the texture by a further 10 degrees around the screen centre.
            rotAngle += 10;
        }

	}
}
