/*
 * Builds a floating name card by mapping text, rendered into a system-font texture, onto a
 * two-sided quad mesh under a child object placed above this transform. init clears any previous
 * card first, so it can be called again to change the text. Enabling and disabling the component
 * shows and hides the card's renderers. OnDestroy releases the texture, the child object and the
 * meshes.
 */
using UnityEngine;

public class SysFontTextMesh : MonoBehaviour 
{
	SysFontTexture_GUI m_fontTexture;
	Texture2D m_bgTexture;
	
    Rect	m_fontTextureRect;

	GameObject m_go  = null ;
	Transform m_trans = null ;
    Mesh m_mesh = null ;

	MeshFilter m_meshFilter = null ;
	MeshRenderer m_meshRender = null ;

    Mesh m_bgMesh = null ;
	MeshFilter m_bgMeshFilter = null ;
	MeshRenderer m_bgMeshRender = null ;

	string m_szText = "ttttt" ;
	float m_fPosiY = 1.0f;

	float m_fBgWidth = 1.34f ;

	float m_fWidth  = 1.2f ;
	float m_fHeight = 0.5f ;

	float m_fBgHeight = 0.2375f ;
	float m_fRateX ;
	float m_fRateY ;

	int m_iFontSize = 30;

	Quaternion rota = new Quaternion();

	Color m_color = Color.white;

    public void init( string szText, Color tmpColor, float fYHeight )
	{
		Clear();

		Debug.Log("[SysFontTextMesh] text " + szText );

        m_color = tmpColor;
		m_szText = szText ;
		m_fPosiY = fYHeight ;

		if( null == m_szText || m_szText.Length <= 0 )
		{
			return ;
		}

		// Text longer than nine characters is cut to its first nine.
		if( m_szText.Length > 9 )
		{
			m_szText = m_szText.Substring( 0, 9 ) ;
		}

        // The texture size is fixed; m_fWidth and m_fHeight hold world units after a first init.
        m_fontTexture = new SysFontTexture_GUI(m_iFontSize, m_szText, GUIManager.g_szNormalFontName, Color.black, (int)(1.2f * 120), (int)(0.5f * 120), true);

        m_go = new GameObject("namecard");
        m_trans = m_go.transform;
        m_trans.parent = transform;
		m_trans.localPosition = Vector3.up * m_fPosiY ;
		m_trans.localEulerAngles = Vector3.zero;

		// Texture pixels become world units at 20 per unit, so a texture reporting 144 pixels
		// across gives a quad 7.2 units wide.
		m_fWidth  = m_fontTexture.WidthPixels / 20.0f;
		m_fHeight = m_fontTexture.HeightPixels / 20.0f;

		// Half the width the text itself covers, in world units; the quads are offset by it so the
		// text area is centred on the card.
		float fScaleWidthHalf  = m_fWidth * 0.5f * (  m_fontTexture.TextWidthPixels * 1.0f / m_fontTexture.WidthPixels );
		// Lifts the quad by half the background height, scaled by the share of texture height that
		// the text leaves empty.
		float fScaleheightHalf = m_fBgHeight * 0.5f * ( 1.0f - m_fontTexture.TextHeightPixels * 1.0f / m_fontTexture.HeightPixels ); 

		Vector3[] vertices ;
		// Front and back quads sit 0.1 units apart in z. Their u coordinates run in opposite x
		// directions, so on both faces the text area spans -fScaleWidthHalf to +fScaleWidthHalf.
		vertices= new Vector3[8]{	new Vector3( fScaleWidthHalf, fScaleheightHalf, 0.05f ),
			new Vector3( fScaleWidthHalf, m_fHeight + fScaleheightHalf, 0.05f ),
			new Vector3( fScaleWidthHalf - m_fWidth, fScaleheightHalf, 0.05f ),
			new Vector3( fScaleWidthHalf- m_fWidth, m_fHeight + fScaleheightHalf, 0.05f ),

			new Vector3( -fScaleWidthHalf + m_fWidth, fScaleheightHalf, -0.05f ),
			new Vector3( -fScaleWidthHalf + m_fWidth, m_fHeight + fScaleheightHalf, -0.05f ),

			new Vector3( -fScaleWidthHalf, fScaleheightHalf, -0.05f ),
			new Vector3( -fScaleWidthHalf, m_fHeight + fScaleheightHalf, -0.05f ),
		};

		Vector2[] uvs;
		uvs = new Vector2[8]{
			new Vector2( 0, 0 ),
			new Vector2( 0, 1 ),
			new Vector2( 1, 0 ),
			new Vector2( 1, 1 ),

			new Vector2( 1, 0 ),
			new Vector2( 1, 1 ),

			new Vector2( 0, 0 ),
			new Vector2( 0, 1 ),
		};

		int[] triangles;
		// Six indices per face; the second pair of triangles winds the other way, so the back quad
		// is seen from the opposite side.
		triangles = new int[]{
			0,1,3,0,3,2,
			
			7,5,6,6,5,4,
		};

		m_meshFilter = m_go.AddComponent<MeshFilter>();
		m_meshRender = m_go.AddComponent<MeshRenderer>();
		
		CombineInstance[] combine = new CombineInstance[1];
	
		Material[] materials = new Material[1];
        m_mesh = new Mesh();

		combine[0]= new CombineInstance();
		combine[0].mesh = new Mesh();
		combine[0].mesh.vertices = vertices;
		combine[0].mesh.uv = uvs;
		combine[0].mesh.triangles = triangles;

        Shader shader = Shader.Find("2D/Texture Color Alpha");
        if (null != shader)
        {
            materials[0] = new Material(shader);
            materials[0].mainTexture = m_fontTexture.Texture;
            // The material tints the text texture with the requested colour.
            materials[0].color = tmpColor;
        }
		// The single mesh is copied into m_mesh without merging submeshes or applying a transform
		// matrix.
		m_mesh.CombineMeshes( combine, false, false );
		m_meshFilter.mesh = m_mesh;
		m_meshRender.materials = materials;
	}

    /// <summary>
    /// Hides the card's renderers while this component is disabled; OnEnable shows them again.
    /// </summary>
    public void OnDisable()
    {
		if( null != m_meshRender )
		{
			m_meshRender.enabled = false;
		}
		if( null != m_bgMeshRender)
		{
			m_bgMeshRender.enabled = false;
		}
    }

	public void OnEnable()
	{
		if( null != m_meshRender)
		{
			m_meshRender.enabled = true ;
		}		
		if( null != m_bgMeshRender)
		{
			m_bgMeshRender.enabled = true ;
		}
	}

	public void OnDestroy()
	{
		Clear();
	}

	public void Clear()
	{
		if( m_fontTexture != null )
		{
            m_fontTexture.Destroy();
		}

		if( null != m_go)
		{
			Object.Destroy(m_go);
		}
		if( null != m_trans)
		{
			Object.Destroy(m_trans);
		}
		if( null != m_mesh)
		{
			Object.Destroy(m_mesh);
		}

		if( null != m_bgMesh)
		{
			Object.Destroy( m_bgMesh);
		}
	}
}
