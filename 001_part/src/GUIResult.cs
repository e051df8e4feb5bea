/*
 * Shows the end-of-game results: a title, up to four podium blocks, and a button hint whose middle
 * action returns to the login scene with the menu GUI. Each block shows a name, a score, an
 * optional new-record mark and a rank graphic. Init builds everything from the RESULT layout data
 * and waits for textures. SetResult then ranks the players from Main's result arrays, fills the
 * blocks and tells the RopeController where to put each player. SetResult runs again whenever a
 * G2C_Result network message arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIResult : GUIBase
{
	private RopeController m_controller;
	private TextureLoader m_loader;
	private GUIUtilLabel m_lTitle;
	private CPodium[] m_arPodium;

	private GUIPartButtonHint m_hint;

    public override IEnumerator Init( CInitData data )
	{
		// data must be a CResultInitData; any other type makes rData null and the next line
		// throws.
		CResultInitData rData = data as CResultInitData;
		m_controller = rData.controller;
		
		Dictionary<string, GUIData> dData = GUIManager.GetData( eGUIName.RESULT );

		m_loader = gameObject.AddComponent<TextureLoader>();

		m_lTitle = new GUIUtilLabel(dData["title"], m_loader, true, ScaleMode.StretchToFill);

		// All four blocks read the same layout keys, so they start identical, and SetData later
		// moves each one sideways.
		m_arPodium = new CPodium[4];
		m_arPodium[0] = new CPodium(dData, m_loader);
		m_arPodium[1] = new CPodium(dData, m_loader);
		m_arPodium[2] = new CPodium(dData, m_loader);
		m_arPodium[3] = new CPodium(dData, m_loader);

		m_hint = new GUIPartButtonHint(
			m_loader,
			null,
			Language.GetString( 42 ),
			null,
			OnMiddlePushed,
			OnCancelPushed
		);

		InitUtil();
		
		while(m_loader.m_bIsLoading)
		{
			yield return false;
		}
		
		// SetResult runs once here after loading, and again from Update on each G2C_Result.
		SetResult();

	}
	
	/***************************** Event ******************************/

	public class CResultInitData : CInitData
	{
		/// <summary>
		/// Receives each player's result position from SetResult.
		/// </summary>
		public RopeController controller;

		public CResultInitData(RopeController cont)
		{
			controller = cont;
		}
	}

	/// <summary>
	/// One player's result block. Its labels are drawn inside a group rectangle whose x SetData
	/// chooses, so their rects are made relative to that group.
	/// </summary>
	private class CPodium
	{
		private Rect m_rGroup;
		private int m_iNo = -1;
		private bool bIsActive;
		private bool m_bIsNew;
		
		public GUIUtilLabel
			lName,
			lScore,
			lNew;
		public GUIUtilLabel[] arlPodium;

		public CPodium(Dictionary<string, GUIData> dData, TextureLoader loader)
		{
			lName = new GUIUtilLabel(dData[ "name" ], loader, false);
			lScore = new GUIUtilLabel(dData[ "score" ], loader, false);
			
			lNew = new GUIUtilLabel(dData[ "new" ], loader, false);
			
			arlPodium = new GUIUtilLabel[4];
			arlPodium[0] = new GUIUtilLabel(dData[ "podium1" ], loader, false);
			arlPodium[1] = new GUIUtilLabel(dData[ "podium2" ], loader, false);
			arlPodium[2] = new GUIUtilLabel(dData[ "podium3" ], loader, false);
			arlPodium[3] = new GUIUtilLabel(dData[ "podium4" ], loader, false);

			// The group's x is podium1's x, and its top and bottom span the name, score and four
			// podium labels. For example, name at y 100-120, score at 130-150 and podiums at
			// 90-200 give y 90 and height 110.
			m_rGroup = arlPodium[0].Rect;
			float x = m_rGroup.x;
			
			float y = lName.Rect.y;
			float height = lName.Rect.y + lName.Rect.height;
			
			y = Mathf.Min(y, lScore.Rect.y);
			height = Mathf.Max(height, lScore.Rect.y + lScore.Rect.height);
			
			for(int i = 0 ; i < arlPodium.Length ; ++i )
			{
				y = Mathf.Min(y, arlPodium[i].Rect.y);
				height = Mathf.Max(height, arlPodium[i].Rect.y + arlPodium[i].Rect.height);
			}

			m_rGroup.height = height - y;
			m_rGroup.y = y;
			
			// Shifts the labels into group coordinates. lNew is not part of the vertical span, so
			// any part of it above or below the group is clipped.
			lName.Rect = new Rect( lName.Rect.x - x, lName.Rect.y - y, lName.Rect.width, lName.Rect.height );
			lScore.Rect = new Rect( lScore.Rect.x - x, lScore.Rect.y - y, lScore.Rect.width, lScore.Rect.height );
			lNew.Rect = new Rect( lNew.Rect.x - x, lNew.Rect.y - y, lNew.Rect.width, lNew.Rect.height );
			
			// Widens the group so that the relative lNew rect fits horizontally.
			m_rGroup.width = Mathf.Max( m_rGroup.width, lNew.Rect.x + lNew.Rect.width );
			
			for(int i = 0 ; i < arlPodium.Length ; ++i )
				arlPodium[i].Rect = new Rect( arlPodium[i].Rect.x - x, arlPodium[i].Rect.y - y, arlPodium[i].Rect.width, arlPodium[i].Rect.height );

		}
		
		public void SetData( float fX, int iNo, string szName, string szScore, bool bIsNew )
		{
			// A null name or a negative number hides the whole block. A number past the last
			// podium graphic keeps the name and score but shows no podium.
			if( szName==null || iNo < 0 )
			{
				bIsActive = false;
				return;
			}
			bIsActive = true;
			// fX sets only the horizontal position; y stays as the constructor computed it.
			m_rGroup.x = fX;
			
			if(iNo<arlPodium.Length)
				m_iNo = iNo;
			else
				m_iNo = -1;
			
			lName.Text = szName;
			
			lScore.Text = szScore;
			m_bIsNew = bIsNew;
		}
		
		public void Draw()
		{
			if(!bIsActive)
				return;
			
			
			GUI.BeginGroup(m_rGroup);
			
			// The podium graphic is drawn first, so the name, score and new mark appear over it.
			if(m_iNo>=0&&arlPodium!=null && arlPodium[m_iNo]!=null)
				arlPodium[m_iNo].Draw();
			
			if(lName!=null)
				lName.Draw();
			
			if(lScore!=null)
				lScore.Draw();
			
			if(m_bIsNew && lNew!=null)
				lNew.Draw();
			
			GUI.EndGroup();
		}
		
		public void DestroyUtil()
		{
			if(lName!=null)
				lName.DestroyUtil();
			if(lScore!=null)
				lScore.DestroyUtil();
			if(lNew!=null)
				lNew.DestroyUtil();
			
			if(arlPodium!=null)
			{
				for(int i = 0 ; i < arlPodium.Length ; ++i )
				{
					if(arlPodium[i]!=null)
						arlPodium[i].DestroyUtil();
				}
			}
		}
	}

	public override void StartUI(CStartData data)
	{
	}
	
	/// <summary>
	/// Distinct scores are sorted ascending and rank = 3 - index, so the highest score gets the
	/// smallest rank and equal scores share one. For example, scores 50, 80, 80, 20 sort to 20, 50,
	/// 80 and get ranks 2, 1, 1, 3, with iMin 1 and iMax 3.
	/// </summary>
	void SetResult()
	{
		eGameType eType = Main.GetGameType();
		string szScoreFormat = string.Empty;
		// Only the two rope game types have a score format; for any other type every score string
		// stays empty.
		switch(eType)
		{
		case eGameType.ROPE_DISTANCE:
			szScoreFormat = Language.GetString( 37 );
			break;
		case eGameType.ROPE_GOLD:
			szScoreFormat = Language.GetString( 38 );
			break;
		default:
			break;
		}
		
		int[] aiScore = null;
		MsgBase.Long6[] aID = null;
		Main.GetResult(out aiScore, out aID);
		
		List<int> listScore = new List<int>();
		
		Debug.Log( "--- uiID[i]  iScore[i]" );
		for(int i = 0 ; i < aiScore.Length ; ++i )
		{
			Debug.Log( aID[i]+" "+aiScore[i] );
			if( !listScore.Contains(aiScore[i]) )
				listScore.Add(aiScore[i]);
		}
		listScore.Sort();
		
		Debug.Log( "--- uiID[i]  uiNum[i]" );
		int[] aiRank = new int[aID.Length];
		int iMin = 999;
		int iMax = -999;
		for( int i = 0 ; i < aID.Length ; ++i )
		{
			aiRank[i] = 3-listScore.IndexOf(aiScore[i]);
			if(iMin > aiRank[i] ) iMin = aiRank[i];
			if(iMax < aiRank[i] ) iMax = aiRank[i];
			
			Debug.Log( aID[i]+" "+aiRank[i] );
		}
		
		// These are indexed per layout slot: afX is the block x and afCap the player x, both as
		// fractions of screen width. afResult is indexed by shifted rank and gives the player y as
		// a fraction of screen height.
		float[] afX = new float[4]{0.1f, 0.3f, 0.5f, 0.7f};
		float[] afCap = new float[4]{0.19f, 0.39f, 0.59f, 0.79f};
		float[] afResult = new float[4]{0.48f, 0.40f, 0.32f, 0.24f};
		
		int iIndex = 0;
		// Walks the ranks from best to worst, so iIndex hands out slots left to right in rank
		// order: in the example the two 80s take slots 0 and 1, the 50 slot 2 and the 20 slot 3.
		for( int j = 0 ; j < 4 ; ++j )
		{
			for( int i = 0 ; i < aiRank.Length ; ++i )
			{
				if(aiRank[i] == j)
				{
					// Shifting by iMin makes the best rank present 0: in the example, ranks 1, 2,
					// 3 become 0, 1, 2.
					int iShiftedRank = j-iMin;
					string szScore = string.Empty;
					switch(eType)
					{
					case eGameType.ROPE_DISTANCE:
						// Distance scores are scaled by 0.1 before formatting: 125 is shown as
						// 12.5.
						szScore = string.Format(szScoreFormat, aiScore[i]*0.1f);
						break;
					case eGameType.ROPE_GOLD:
						szScore = string.Format(szScoreFormat, aiScore[i]);
						break;
					default:
						break;
					}
					
					// Only the main player can get the new mark, and only with a score above the
					// stored high score.
					bool bIsNew = ((aID[i] == Main.GetMainPlayerID()) && (aiScore[i] > Main.GetHighScore()));
					Debug.Log(bIsNew+" "+aID[i]+" "+Main.GetMainPlayerID()+" "+aiScore[i]+" "+Main.GetHighScore() );
					// The block is chosen by player index i, while its x comes from the rank-order
					// slot. An ID of 0 passes -1, which hides that block.
					m_arPodium[i].SetData(
							Screen.width*afX[iIndex],
							aID[i]==0?-1:iShiftedRank,
							Main.GetUserName( aID[i] ),
							szScore,
							bIsNew
							);
					
					Debug.Log( ""+iShiftedRank+" "+iMax+" "+j );
					// Passes the player's x and y, whether the player holds the best shifted rank,
					// and whether the player holds the worst rank present (iMax).
					m_controller.SetPlayerResultPosi(
							aID[i],
							Screen.width*afCap[iIndex],
							Screen.height*afResult[iShiftedRank],
							iShiftedRank==0,
							iMax==j );
					
					iIndex++;
				}
			}
		}
	}

	void Update()
	{
		MsgBase msg = Main.GetNetMsg();
		
		// A G2C_Result triggers a fresh layout of the results.
		if(msg != null && msg.m_sType == (short)eNetProtocolType.G2C_Result)
		{
			SetResult();
		}

		CheckBikeInput();
	}

	protected override void OnMiddlePushed()
	{
		// The middle hint button does the same as OnClick.
		OnClick(null);
	}

	public override void OnGUI()
	{
		GUI.BeginGroup( m_rWindow );
		GUI.depth = 11;
		
		m_lTitle.Draw();

		if( m_arPodium != null )
		{
			// Drawn from last to first, so block 0 is painted last and lies over any block it
			// overlaps.
			for( int i = m_arPodium.Length - 1 ; 0 <= i ; i-- )
			{
				if( m_arPodium[ i ] != null )
				{
					m_arPodium[ i ].Draw();
				}
			}
		}

		if( m_hint != null )m_hint.Draw();
		
		SetGUIFocus();

		GUI.EndGroup();
	}
	
	void OnClick(EventArgs e)
	{
		// Leaves the results for the Login scene and the menu GUI.
		Application.LoadLevel( "Login" );
		GUIManager.EnableGUI(eGUIName.MENU, null, null, false, true);
	}

	/*************************** CLASS END ****************************/
	public override void EndUI()
	{
		enabled = false;
	}
	
	public override void DestroyUI()
	{
		// The loader component is removed first, then each part's own resources.
		Destroy(m_loader);
		m_loader = null;

		if(m_lTitle!=null)
			m_lTitle.DestroyUtil();
		
		if(m_arPodium!=null)
		{
			for(int i = 0 ; i < m_arPodium.Length ; ++i )
			{
				if(m_arPodium[i]!=null)
					m_arPodium[i].DestroyUtil();
			}
		}

		if(m_hint!=null)
			m_hint.DestroyUtil();
	}
	
}
