/*
 * Streams background music as asset bundles and switches tracks with a fade-out. Play and Stop
 * only record the next track and enter the fade-out state. Update then moves a state machine from
 * fade-out to loading, through a WWWManager job, to playing. A MusicUpdater added in Awake must
 * have initialized successfully through Init before Play does anything. One looping AudioSource
 * carries every track, and SetVolume caps its volume.
 */
using UnityEngine;
using System.Collections;

public class MusicPlayer : MonoBehaviour
{
    // 曲の音量最大値
    public const float MAX_VOLUME = 0.5f;

    // 再生状態
    private enum EPlayState
    {
        eNone,              // 何も再生していない状況
        eFadeOut,           // フェードアウト中(AudioSource処理)
        ePreparePlay,       // 再生準備中(WWW通信)
        ePlaying,           // 再生中(AudioSource処理)
    }

	private EPlayState m_ePlayState = EPlayState.eNone;

	private float m_fFadeOutTime = 0.0f;
	private float m_fFadeOutTotalTime = 0.0f;

	private string m_szCurrentMusicName = string.Empty;		// 現在再生中の楽曲名
	private string m_szNewMusicName = string.Empty;			// これから再生する楽曲名(WWW待ち。あるいはフェードアウトが終わるのを待ち)
	
	private string m_szURL = string.Empty;

	private MusicUpdater m_pkMusicUpdater = null;
	private bool m_bWaitForPatching = false;

	private WWWLoadingJob m_pkCurrentLoadingJob = null;		// 再生中の楽曲データ

	private AudioSource m_pkAudioSource = null;

	private float m_fMaxVolume = MAX_VOLUME;

	void Awake()
	{
		// Ignoring the listener volume means the listener's global volume does not scale the
		// music, so only this player sets it.
		m_pkAudioSource = gameObject.AddComponent( "AudioSource" ) as AudioSource;
		m_pkAudioSource.playOnAwake = false;
		m_pkAudioSource.ignoreListenerVolume = true;
		m_pkAudioSource.loop = true;

		m_pkMusicUpdater = gameObject.AddComponent( "MusicUpdater" ) as MusicUpdater;
	}

    public IEnumerator Init( string szURL )
    {
		// The platform folder is appended before the URL reaches MusicUpdater.
		szURL += "/android";
        Debug.Log("[Music Player] Start initializing.");

		m_szURL = szURL;

		yield return StartCoroutine( m_pkMusicUpdater.Init( m_szURL ) );
	}

	public bool IsInitSucceed()
	{
		return m_pkMusicUpdater.IsInitSucceed();
	}

    /// <summary>
    /// 楽曲再生
    /// </summary>
    /// <param name="eMusicClipName"></param>
    /// <param name="fFadeOutTime"></param>
    public void Play( eMusicName eMusicClipName, float fFadeOutTime = 1.0f )
	{
		// The enum name is lowercased, so a member named Title would request "title".
		Play( eMusicClipName.ToString().ToLower(), fFadeOutTime );
	}

    /// <summary>
    /// 楽曲再生
    /// </summary>
    /// <param name="szMusicClipName"></param>
    /// <param name="fFadeOutTime"></param>
	public void Play( string szMusicClipName, float fFadeOutTime )
	{
		if( !m_pkMusicUpdater.IsInitSucceed() )
		{
			return;
		}

		// PrepareNewMusic stores the requested name in m_szNewMusicName and returns false, so Play
		// leaves m_bWaitForPatching false.
		m_bWaitForPatching = PrepareNewMusic( szMusicClipName );

		// パッチ中なら無条件で次へ
		if( m_bWaitForPatching == false )
		{
			// 再生中
			if( m_ePlayState == EPlayState.ePlaying )
			{
                // かつ楽曲が同じ
				if( m_szCurrentMusicName == m_szNewMusicName )
				{
                    // なら、そのまま再生し続ける。
					return;
				}
			}
		}

        Debug.Log( "[Music Player] Prepare playing music : " + m_szNewMusicName );
		// If a fade is already running, its timing is kept and only the pending track name
		// changes.
		SetFadeOutTime( fFadeOutTime );	
		m_ePlayState = EPlayState.eFadeOut;
	}

    /// <summary>
    /// 楽曲停止
    /// </summary>
    /// <param name="fFadeOutTime"></param>
	public void Stop( float fFadeOutTime )
	{
        // Empty names make PlayNew start nothing, so the fade ends in the eNone state.
        m_szNewMusicName = string.Empty;
		m_szCurrentMusicName = string.Empty;

		m_bWaitForPatching = false;
		SetFadeOutTime( fFadeOutTime );
		m_ePlayState = EPlayState.eFadeOut;

		Debug.Log("[Music Player] Stopping music...");
	}

    /// <summary>
    /// ボリューム設定
    /// </summary>
    /// <param name="fValue">0.0f~0.5f</param>
	public void SetVolume( float fValue )
    {
        m_fMaxVolume = fValue;
        // Clamped to the range 0 to MAX_VOLUME, so 0.8 becomes 0.5 and -1 becomes 0. The playing
        // state applies the new cap on the next frame.
        if( m_fMaxVolume < 0.0f )
        {
            m_fMaxVolume = 0.0f;
        }
        else if( m_fMaxVolume > MAX_VOLUME )
        {
            m_fMaxVolume = MAX_VOLUME;
        }
	}

	#region 
    /// <summary>
    /// 楽曲再生状態をアップデートする。
    /// フェードアウト中の場合はボリュームをフェードアウトさせる。
    /// </summary>
	void Update()
	{
        // パッチ待ち中なら・・・
		if( m_bWaitForPatching == true )
		{
            // パッチ完了まで待つ。
			if( m_pkMusicUpdater.GetPatchState() == MusicUpdater.EPatchState.eSucceed )
			{
				Debug.Log( "[Music Player] Patch Completed" );
				m_bWaitForPatching = false;
			}
			else if( m_pkMusicUpdater.GetPatchState() == MusicUpdater.EPatchState.eFailed )
			{
                // パッチ失敗なので、何もできずに停止
				m_bWaitForPatching = false;
			}
		}

        // フェードアウト中
		if( m_ePlayState == EPlayState.eFadeOut )
		{
            // 再生中の音声があるなら
			if( m_pkAudioSource.isPlaying == true )
			{
                // 即消す
				if( m_fFadeOutTotalTime == 0.0f )
				{
					// A zero fade time silences the track at once. A negative fade time matches
					// neither branch and, being already below zero, switches tracks without
					// changing the volume.
					m_fFadeOutTime = 0.0f;
					m_pkAudioSource.volume = 0.0f;
				}
                // フェードアウト開始
				else if( m_fFadeOutTotalTime > 0.0f )
				{
					m_fFadeOutTime -= Time.deltaTime;
					if( m_fFadeOutTime < 0.0f )
					{
						m_fFadeOutTime = 0.0f;
					}
					// Volume scales with the time left: with a 0.5 cap, 1 s in total and 0.25 s
					// left, it is 0.125.
					m_pkAudioSource.volume = m_fMaxVolume * ( m_fFadeOutTime / m_fFadeOutTotalTime );
				}
			}
            // 再生中の音声ないなら、消すまで進める。
            else
			{
				// Nothing is audible, so there is nothing to fade.
				m_fFadeOutTime = 0.0f;
			}

            // パッチ中ではない かつ 完全にフェードアウトが完了しているなら
			if( m_bWaitForPatching == false && m_fFadeOutTime <= 0.0f )
			{
                // 次に再生する楽曲があるかどうかを伴って、WWW+楽曲再生を行う。
				if( PlayNew() == true )
				{
                    // インスタンス生成
					m_ePlayState =  EPlayState.ePreparePlay;
				}
				else
				{
                    // インスタンスがないので、再生できずに停止
					m_ePlayState = EPlayState.eNone;
				}
			}
		}
        // 再生準備中
		else if( m_ePlayState == EPlayState.ePreparePlay )
		{
			// Without a loading job the state jumps to ePlaying, where only the volume is
			// maintained.
			if( m_pkCurrentLoadingJob == null )
			{
				Debug.LogError( "null m_pkCurrentLoadingJob" );
				m_ePlayState = EPlayState.ePlaying;
				return ;
			}
			if( m_pkCurrentLoadingJob.isDone() == true )
			{
				m_pkAudioSource.clip = null;
				m_pkAudioSource.clip = m_pkCurrentLoadingJob.getAsset() as AudioClip;
				// A finished job that yields no AudioClip ends playback in eNone.
				if (null == m_pkAudioSource.clip)
				{
					m_ePlayState = EPlayState.eNone;
				}
			}

            // 再生中状態にして再生を開始する
			if( null != m_pkAudioSource.clip && m_pkAudioSource.isPlaying == false && m_pkAudioSource.clip.isReadyToPlay == true )
			{
				// Playback starts only once the clip is assigned and ready, so this branch can
				// repeat over several frames while the asset streams.
				m_pkAudioSource.Play();	
				m_ePlayState = EPlayState.ePlaying;
			}
		}
        // 再生中
		else if( m_ePlayState == EPlayState.ePlaying && null != m_pkAudioSource )
		{
            // ボリュームを最大値にする。
			if( m_pkAudioSource.volume != m_fMaxVolume )
			{
				// Re-applying the cap every frame restores full volume after a fade and picks up
				// SetVolume changes.
				m_pkAudioSource.volume = m_fMaxVolume;
			}
		}
	}

    /// <summary>
    /// フェードアウト時間を設定する。
    /// </summary>
    /// <param name="fFadeOutTime"></param>
	private void SetFadeOutTime( float fFadeOutTime )
	{
        // フェードアウト中でなければ設定する。
		if( m_ePlayState != EPlayState.eFadeOut )
		{
			// The total time is kept as the divisor for the volume fade in Update.
			m_fFadeOutTime = fFadeOutTime;
			m_fFadeOutTotalTime = fFadeOutTime;
		}
	}
	#endregion

    /// <summary>
    /// 再生のためのWWWロード要求。
    /// </summary>
    /// <param name="szNewClipName"></param>
    /// <returns></returns>
	private bool PrepareNewMusic( string szNewClipName )
	{
		bool bRet = false;
		m_szNewMusicName = szNewClipName;
		return bRet;
	}

    /// <summary>
    /// 新しい楽曲を再生する。
    /// </summary>
    /// <returns></returns>
	private bool PlayNew()
	{
		// The pending name becomes current and is cleared at the end, so each request is consumed
		// once.
		m_szCurrentMusicName = m_szNewMusicName;

		// Start Load 
        // 停止
		m_pkAudioSource.Stop();

		bool bRet = false;

		if( string.Empty != m_szCurrentMusicName )
		{
            // クリップ削除。
			m_pkAudioSource.clip = null;
			m_pkAudioSource.volume = m_fMaxVolume;

			// Any previous loading job is released before a new one is requested into the same
			// field.
			WWWManager.delWWWLoadingJob( ref m_pkCurrentLoadingJob );
			m_pkCurrentLoadingJob = null;

            // クリップだけを拾うような処理。
            // 実はけっこう時間掛かる。
			m_pkCurrentLoadingJob = WWWManager.getWWWLoadingJob( eResourceType.MUSIC, eAssetType.MUSIC, m_szCurrentMusicName );
			Debug.Log( "[Music Player] Play new " + Application.streamingAssetsPath + "/music/" + m_szCurrentMusicName + ".assetbundle" );

			bRet = true;

			Debug.Log( "[Music Player] Playing new music : " + m_szNewMusicName );
		}
		else
		{
			Debug.Log( "[Music Player] No music clip to play." );
		}

		m_szNewMusicName = string.Empty;

		return bRet;
	}
}
