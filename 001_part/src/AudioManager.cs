/*
 * Loads a fixed set of sound effects from Resources and plays them by eAudioName, whose numeric
 * value indexes the clip array. All state is static, so Init must run once on the hosting
 * component before any static call. Play uses one shared AudioSource, where a new clip cuts off
 * the current one unless the caller asks to wait. PlayWithoutOverride adds a temporary AudioSource
 * per call so sounds can overlap, fading each one out and then removing it.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
    private static GameObject go;

    private static AudioManager m_instance;

    /// <summary>
    /// Order matters: entry i is loaded into m_arClip[i] and is played for the eAudioName whose
    /// value is i.
    /// </summary>
    private string[] arszAudioName = { "special13-1",
	                                   "E016",
		                               "DragonBallImpact",
		                               "S144",
		                               "sound17",
		                               "S010",
		                               "highschool_girls",
		                               "falling01",
		                               "Clapping_short",
		                               "sound07",
		                               "ready",
		                               "go",
                                       ""
                                     };

    private static AudioSource m_audioSource;

    public static AudioClip[] m_arClip;
    /// <summary>
    /// Time at which the clip last started by Play ends; the starting value of -1 lets the first
    /// non-override call through.
    /// </summary>
    private static float m_fNextAudioTime = -1f;

    /// <summary>
    /// All the work happens within one frame; it is a coroutine so callers can yield on it.
    /// </summary>
    public IEnumerator Init()
    {
        go = gameObject;
        m_instance = this;

        m_audioSource = go.AddComponent<AudioSource>();
        m_audioSource.volume = 0.5f;

        int iCount = 13;
        m_arClip = new AudioClip[iCount];

        for( int i=0; i<iCount; i++ )
        {
            // Resources.Load returns null for a missing asset, so Play and CoroutinePlay check
            // each entry for null before using it.
            m_arClip[i] = Resources.Load( "SFX/" + arszAudioName[i] ) as AudioClip;
        }

        yield break;
    }

    public static void Play( eAudioName eNum, bool bIsOverride = true )
    {
        if (eNum == eAudioName.NONE)
        {
            Debug.LogError("!");
            return;
        }

        // With bIsOverride false, the call is dropped while the last Play clip is still running: a
        // 2 s clip started at time 10 blocks such calls until time 12.
        if( !bIsOverride && Time.time < m_fNextAudioTime )
        {
            Debug.LogError("!!");
            return;
        }

        int iNum = (int)eNum;

        if (m_arClip.Length > iNum && null != m_arClip[iNum])
        {
            Debug.Log("[AudioManager] play " + eNum + " " + m_arClip[iNum]);

            // There is a single source, so assigning a new clip stops whatever it was playing.
            m_fNextAudioTime = Time.time + m_arClip[iNum].length;
            m_audioSource.clip = m_arClip[iNum];
            m_audioSource.Play() ;
        }
        else
        {
            Debug.LogError(m_arClip.Length + " " + iNum + " " + eNum);
        }
    }

    /// <summary>
    /// 動的にAudioSourceを生成しては、時間になったら消す
    /// </summary>
    /// <param name="eNum"></param>
    public static void PlayWithoutOverride( eAudioName eNum )
    {
        m_instance.StartCoroutine( CoroutinePlay(eNum) );
    }

    private static IEnumerator CoroutinePlay(eAudioName eNum)
    {
        if (eNum == eAudioName.NONE)
        {
            yield break;
        }

        int iNo = (int)eNum;

        if (m_arClip.Length > iNo && null != m_arClip[iNo])
        {
            // A fresh source per call lets this clip overlap other sounds on the same object.
            AudioSource source = go.AddComponent<AudioSource>() ;
            source.clip = m_arClip[iNo];
            source.Play();
            Debug.Log( source + " " + Time.time );

            float fEndTime = Time.time + m_arClip[iNo].length;
            while( fEndTime > Time.time )
            {
                // Volume holds at 0.5 until the last half second and then equals the seconds left,
                // so 0.2 s before the end it is 0.2, fading linearly to silence.
                source.volume = Mathf.Min( 0.5f, (fEndTime - Time.time) );
                yield return false;
            }

            // Removes only the temporary AudioSource component, not the GameObject.
            Destroy( source );
            Debug.Log(Time.time);
        }
        else
        {
            Debug.LogError(m_arClip.Length + " " + iNo + " " + eNum );
        }

        yield break;
    }

    public static float GetClipLength( eAudioName eNum )
    {
        int iNum = (int)eNum;
        // Returns 0 when the clip was not loaded.
        if( null != m_arClip[iNum] )
        {
            return m_arClip[iNum].length;
        }

        return 0.0f;
    }

}
