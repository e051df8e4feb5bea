/*
 * Moves one player up a lane and sideways between x bounds, and keeps it off ground-layer
 * colliders with a raycast each frame. Timed skill effects live in m_listState: AddState adds or
 * refreshes them, and CheckState, run from Update until End, expires them and derives
 * m_fMaxSpeedCurrent and m_fSpeed from the base speed, input and ground speed. Go and slime
 * changes are marked unsent and packed into a bit byte by GetCommand; SetCommand decodes the same
 * bits. After SetFixPosi, network targets drive the player and Update eases toward them.
 * SwitchType shows the arGO child that matches the current eType and tints its materials. Awake
 * leaves the component disabled until StartGame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SeaPlayer : GamePlayer
{
    public enum eType
    {
        NORMAL = 0,
        RUN_RIGHT,
        RUN_LEFT,
        HURRAY,
        DIE,
        LOSS,
        WIN,
        STUCK,
        LIGHTING,
        NUM,
    }

    public class PlayerState
    {
        public SkillMaterial prop;
        public float fEndTime;
        public EffectAddon effect;
    }

    /// <summary>
    /// Value given to m_fGroundSpeed on slime, so speed there is 0.3 times normal.
    /// </summary>
    const float m_fOnSlimeSpeed = 0.3f;

    /// <summary>
    /// Starts at NUM so that the first SwitchType call always differs from it and takes effect.
    /// </summary>
    public eType m_type = eType.NUM;
    float m_fStemLast;
    int iTargetRope;
    bool m_bIsOnSlime;
    float fFixY;
    float fFixX;
    /// <summary>
    /// Allowed x range for the player's centre: the lane bounds moved inward by m_fPlayerRadius.
    /// Awake and PingSide set it.
    /// </summary>
    float m_fCurrentMin;
    float m_fCurrentMax;
    float m_fCenterX;
    float m_fXLength;
    /// <summary>
    /// Scale from metres across the lane to the 0..254 byte range sent over the network, and its
    /// inverse.
    /// </summary>
    float m_fXRatio;
    float m_fXInverseRatio;
    float fCharMoveCommandTime;
    bool m_bIsSendMove;
    bool m_bIsSendGo;
    bool m_bIsSendHurt;
    /// <summary>
    /// Where Recover places the player. Die, Shock, Stuck and SetRespownPoint set it.
    /// </summary>
    Vector3 m_vRespownPoint;
    int iCurrentCommandIndex;

    float m_fGroundSpeed = 1.0f;
    bool m_bIsSendOnSlime = true;
    /// <summary>
    /// Lane bounds in world x. Awake derives the clamp range and the network scale from them.
    /// </summary>
    float m_fMaxX = 20.22f;
    float m_fMinX = -20.88f;
    float m_fPlayerRadius = 1.31f;
    int m_iGroundMask;
    bool m_bIsEnd;
    byte[] arbCommand = new byte[2];

    public CameraFollow m_camFollow;
    float m_fOriInput;
    public float m_fInput;
    /// <summary>
    /// Base speed. m_fMaxSpeedCurrent is this value after active effects, and CheckState recomputes
    /// it.
    /// </summary>
    public float m_fMaxSpeed;
    public float m_fMaxSpeedCurrent;
    /// <summary>
    /// Active timed effects, at most one per effect type, because AddState refreshes a matching
    /// entry instead of adding another.
    /// </summary>
    public List<PlayerState> m_listState;
    public bool m_bIsAI;
    public bool m_bIsSuper;

    Color m_lastColor;
    Material[] m_mats;
    public GameObject m_fakeLightGo;
    Color m_lightColor;
    Material m_lightMat;
    Color m_slowColor = new Color(0.22f, 0.78f, 1.0f, 1.0f);
    Color m_color = new Color(0.674f, 0.7f, 0.73f, 1.0f);
    Color m_oriColor;

    float m_fDeadEndTime;
    protected float m_fNextJumpInterval;
    public bool m_bIsWaitStem;
    public float m_fWaitStemTime;
    protected float m_fWaitStemInterval = 0.03f;
    public float m_fStem;
    /// <summary>
    /// Steering sign, set by Move or SetFixPosi to 1, 0 or -1. SwitchType uses it to choose between
    /// RUN_RIGHT and RUN_LEFT.
    /// </summary>
    public int m_iTurn = 1;
    /// <summary>
    /// Index into RopeController.m_arfRopeX, which gives the respawn x.
    /// </summary>
    protected int m_iRopeIndex = 1;

    public bool IsSuper { get { return m_bIsSuper; } }

    /// <summary>
    /// While effects are active, the current speed is left to CheckState, which rebuilds it from
    /// m_fMaxSpeed on its next run. Before Awake creates m_listState, only the base is stored.
    /// </summary>
    public void SetMaxSpeed(float fValue)
    {
        m_fMaxSpeed = fValue;
        if (null != m_listState)
        {
            if (0 == m_listState.Count)
            {
                m_fMaxSpeedCurrent = m_fMaxSpeed;
            }
        }
    }

    /// <summary>
    /// Every SetInput value is appended here.
    /// </summary>
    public Queue<float> queuefInput = new Queue<float>();


    /// <summary>
    /// For each non-null material of the skill, an active effect of the same type only gets its
    /// timer and data replaced; its start action and indicator are not repeated. Otherwise a new
    /// entry fires its start action, is added to m_listState and shows its indicator.
    /// </summary>
    public void AddState(Skill skill)
    {
        foreach (SkillMaterial prop in skill.arMaterial)
        {

            if (null == prop)
            {
                continue;
            }
            // 同类效果是否已生效
            bool bFound = false;
            foreach (PlayerState _state in m_listState)
            {
                if (_state.prop.eType == prop.eType)
                {
                    // 重新计时
                    _state.fEndTime = Time.time + prop.iDuration;
                    _state.prop = prop;
                    bFound = true;
                    break;
                }
            }
            Debug.Log(prop.eType + " " + bFound);

            // SUPER shields from freeze, stuck and shock: they are not taken at all.
            if (!bFound && !(m_bIsSuper && (prop.eType == eSkillType.FREEZE || prop.eType == eSkillType.STUCK || prop.eType == eSkillType.SHOCK)))
            {
                PlayerState state = new PlayerState();
                state.fEndTime = Time.time + prop.iDuration;
                state.prop = prop;
                // Start actions: FREEZE, STUCK and SHOCK take the player out of play until
                // CheckState calls Recover, and SLOW tints the materials.
                switch (prop.eType)
                {
                    case eSkillType.FREEZE:
                        Die();
                        break;
                    case eSkillType.SLOW:
                        // Only RGB changes, so the alpha that SUPER pulses is kept.
                        m_color.r = m_slowColor.r;
                        m_color.g = m_slowColor.g;
                        m_color.b = m_slowColor.b;
                        break;
                    case eSkillType.FAST:
                        break;

                    case eSkillType.SUPER:
                        m_bIsSuper = true;
                        break;
                    case eSkillType.STUCK:
                        Stuck();
                        break;
                    case eSkillType.SHOCK:
                        Shock();
                        break;
                }

                m_listState.Add(state);

                // Indicator objects in states are indexed by the effect type's numeric value.
                int iIndex = (int)prop.eType;

                if (iIndex >= states.Length)
                {
                    Debug.LogError("out of state index " + prop.eType + " " + iIndex);
                }
                else
                {
                    if (null != states[iIndex])
                    {
                        states[iIndex].active = true;
                    }
                }
            }
        }


    }

    /// <summary>
    /// Rebuilds the current speed from m_fMaxSpeed on each call. For example, base 10 with SLOW
    /// iValue 3 and FAST iValue 5 gives 12. With input 1 and the slime ground speed of 0.3,
    /// m_fSpeed is then 3.6 and the run clip plays at 0.36.
    /// </summary>
    public void CheckState()
    {
        if (m_listState.Count > 0)
        {
            float fMaxSpeedCurrent = m_fMaxSpeed;


            // Walks backward so that RemoveAt(_i) doesn't shift entries not yet visited.
            for (int _i = m_listState.Count - 1; _i >= 0; _i--)
            {
                if (Time.time >= m_listState[_i].fEndTime)
                {
                    switch (m_listState[_i].prop.eType)
                    {
                        case eSkillType.FREEZE://恢复
                        case eSkillType.STUCK:
                        case eSkillType.SHOCK: //恢复
                            Recover();
                            break;
                        case eSkillType.SUPER:
                            // Restores the alpha that the live SUPER case pulses.
                            m_color.a = 1.0f;
                            m_bIsSuper = false;
                            break;
                        case eSkillType.SLOW:
                            m_color.r = m_oriColor.r;
                            m_color.g = m_oriColor.g;
                            m_color.b = m_oriColor.b;
                            break;
                    }

                    // Hides the effect's indicator, indexed by type as in AddState.
                    int iindex = (int)m_listState[_i].prop.eType;
                    if (iindex >= states.Length)
                    {
                        Debug.LogError("state " + iindex + " out of length " + states.Length);
                    }
                    else
                    {
                        if (null == states[iindex])
                        {
                            Debug.LogError("state " + iindex + " null");
                        }
                        else
                        {
                            states[iindex].active = false;
                        }
                    }
                    m_listState.RemoveAt(_i);
                }
                else
                {
                    // A live FREEZE or STUCK forces speed to zero and stops the scan, so
                    // later-checked effects are neither applied nor expired on this update.
                    if (m_listState[_i].prop.eType == eSkillType.FREEZE
                        || m_listState[_i].prop.eType == eSkillType.STUCK)
                    {
                        fMaxSpeedCurrent = 0;
                        break;
                    }
                    switch (m_listState[_i].prop.eType)
                    {
                        case eSkillType.SUPER:
                            // PingPong(t, 0.2) runs from 0 to 0.2, so alpha swings between 0.5 and
                            // 0.7 while SUPER lasts.
                            m_color.a = Mathf.PingPong(Time.time, 0.2f) + 0.5f;
                            break;

                        case eSkillType.SLOW:
                            fMaxSpeedCurrent -= m_listState[_i].prop.iValue;
                            break;
                        case eSkillType.FAST:
                            fMaxSpeedCurrent += m_listState[_i].prop.iValue;
                            break;
                    }
                }
            }
            m_fMaxSpeedCurrent = fMaxSpeedCurrent;
        }
        else
        {
            m_fMaxSpeedCurrent = m_fMaxSpeed;
        }


        // m_fInput scales the capped speed, so a zero input stops forward motion even while going.
        m_fSpeed = m_fInput * m_fMaxSpeedCurrent * m_fGroundSpeed;

        if (null != runAnime)
        {
            runAnime.speed = m_fSpeed / 10;
        }
    }

    #region CONTROL
    /// <summary>
    /// Sideways metres per second at a stem value of 1.
    /// </summary>
    float m_fXSpeed = 20;
    /// <summary>
    /// One visual object per eType value, indexed by that value. SwitchType shows only the matching
    /// one.
    /// </summary>
    public GameObject[] arGO = new GameObject[9];
    public bool bIsGo = false;

    /// <summary>
    /// Target position that the transform eases toward in Update. vLastPosi is the previous frame's
    /// target and serves as the raycast start.
    /// </summary>
    public Vector3 posi = new Vector3();
    public Vector3 vLastPosi = new Vector3();
    float fYSpeed = 0;


    Transform trans;

    AnimationState runAnime;

    void Awake()
    {
        // The tint that a SLOW effect gives back when it ends.
        m_oriColor = m_color;
        Renderer render = m_fakeLightGo.renderer;
        m_lightMat = render.material;
        m_lightColor = Color.white;

        // Clamp range inset by the radius: 20.22 - 1.31 = 18.91 and -20.88 + 1.31 = -19.57.
        m_fCurrentMax = m_fMaxX - m_fPlayerRadius;
        m_fCurrentMin = m_fMinX + m_fPlayerRadius;

        // Lane midpoint: 41.1 * 0.5 - 20.88 = -0.33.
        m_fCenterX = (m_fMaxX - m_fMinX) * 0.5f + m_fMinX;

        m_iGroundMask = 1 << SeaController.m_iGroundLayer;
        m_fXLength = m_fMaxX - m_fMinX;
        // 254 / 41.1 is about 6.18 byte steps per metre.
        m_fXRatio = 254.0f / m_fXLength;
        m_fXInverseRatio = m_fXLength / 254.0f;


        m_bIsEnd = false;
        m_bIsOnSlime = false;
        m_bIsSendOnSlime = true;

        m_fGroundSpeed = 1.0f;
        m_bIsSendMove = true;
        m_bIsSendGo = false;

        // The run clip is taken from the RUN_RIGHT object's default clip, and only that state's
        // speed is driven by CheckState.
        Animation anim = arGO[(int)eType.RUN_RIGHT].GetComponentInChildren<Animation>();

        if (null != anim)
        {
            if (null != anim.clip)
            {
                runAnime = anim[anim.clip.name];
            }
        }
        // With m_iTurn still at 1, this shows the RUN_RIGHT object and fills m_mats from its
        // renderers.
        SwitchType(eType.RUN_RIGHT);




        m_fMaxSpeedCurrent = m_fMaxSpeed;

        m_listState = new List<PlayerState>();
        m_bIsSuper = false;


        LoadStatePrefab();


        trans = transform;
        vLastPosi = posi = trans.position;

        // Update stays off, so no movement or effect timing runs until StartGame.
        enabled = false;
    }

    /// <summary>
    /// Target and last position are made equal, so the first frame starts from a still position.
    /// </summary>
    public void StartGame()
    {
        posi.x = 0;
        posi.y = 1.0f;
        vLastPosi = posi;
        trans.position = posi;
        SwitchType(eType.NORMAL);

        enabled = true;
    }

    public GameObject[] states;

    public void LoadStatePrefab()
    {
        for (int i = 0; i < states.Length; ++i)
        {
            if (null == states[i])
            {
                continue;
            }
            states[i].active = false;
        }
    }

    /// <summary>
    /// Clearing the sent flag makes the next GetCommand carry bit 5. OnSlimeLeave does the same for
    /// bit 6.
    /// </summary>
    public void OnSlimeEnter()
    {
        Debug.Log("slime enter");
        m_bIsOnSlime = true;

        m_bIsSendOnSlime = false;
        m_fGroundSpeed = m_fOnSlimeSpeed;
    }

    public void OnSlimeLeave()
    {
        Debug.Log("slime leave");
        m_bIsOnSlime = false;

        m_bIsSendOnSlime = false;
        m_fGroundSpeed = 1.0f;
    }

    /// <summary>
    /// fTime is not used; the player is only stopped.
    /// </summary>
    public void Ready(float fTime)
    {
        Go(false);
    }

    public void CountDown(float fTime)
    {
    }

    /// <summary>
    /// Once m_bIsEnd is set, Go(true) is refused and Update no longer runs CheckState, so effects
    /// stop timing out.
    /// </summary>
    public void End()
    {
        Go(false);
        if (null != runAnime)
        {
            runAnime.speed = 0;
        }
        m_bIsEnd = true;
    }

    /// <summary>
    /// Disabling the component stops Update, so this is the final pose: indicators hidden, alpha
    /// restored, and SwitchType tints the HURRAY object's materials with that colour.
    /// </summary>
    public void Hurray()
    {
        for (int i = 0; i < states.Length; ++i)
        {
            if (null == states[i])
            {
                continue;
            }
            states[i].active = false;
        }
        enabled = false;
        m_color.a = 1.0f;
        SwitchType(eType.HURRAY);
    }

    public void Win()
    {
        SwitchType(eType.WIN);
    }

    public void Loss()
    {
        SwitchType(eType.LOSS);
    }

    /// <summary>
    /// The sent flag is cleared only on a real change, so repeated calls with the same value
    /// produce no extra command bit.
    /// </summary>
    public void Go(bool bValue)
    {
        if (bValue && m_bIsEnd)
        {
            bValue = false;
        }
        if (bIsGo != bValue)
        {
            bIsGo = bValue;
            m_bIsSendGo = false;
        }
    }

    public void SetInput(float fSpeed)
    {
        m_fInput = fSpeed;
        queuefInput.Enqueue(m_fInput);
    }

    public void SetStem(float fStem)
    {
        Move(fStem);
    }

    /// <summary>
    /// Stem values within 0.1 of zero count as straight. Outside that range the dead zone is taken
    /// off, so 0.6 becomes 0.5 and -0.3 becomes -0.2. Input is ignored while IsDie is true.
    /// </summary>
    public void Move(float fStem)
    {
        if (IsDie())
        {
            return;
        }
        if (Mathf.Abs(fStem) < 0.1f)
        {
            m_iTurn = 0;
            m_fStem = 0;
        }
        else if (fStem > 0)
        {
            m_iTurn = 1;
            m_fStem = fStem - 0.1f;
        }
        else
        {
            m_iTurn = -1;
            m_fStem = fStem + 0.1f;
        }
        m_bIsSendMove = false;
    }

    // Update is called once per frame
    void Update()
    {
        // While out of play, the fake light loses one alpha unit per second, so from 1 it is gone
        // in about a second. Recover restores it.
        if (IsDie())
        {
            if (null != m_lightMat)
            {
                m_lightColor.a -= Time.deltaTime;
                m_lightMat.color = m_lightColor;
            }
        }
        else
        {
            bool bIsShowRun = false;
            if (!m_bIsAI)
            {
                if (bIsGo)//开走，会自动向前运动
                {
                    bIsShowRun = true;
                    fYSpeed = m_fSpeed;
                    posi.y += Time.deltaTime * fYSpeed;

                    if (0 != m_iTurn)
                    {
                        bIsShowRun = true;
                        // A positive stem moves toward smaller x. For example, stem 0.5 over a
                        // 0.02 s frame shifts x by -0.2, and the result is then clamped to the
                        // current range.
                        posi.x = Mathf.Clamp(posi.x - Time.deltaTime * m_fXSpeed * m_fStem, m_fCurrentMin, m_fCurrentMax);
                    }

                }
                else//自己松开车把
                {
                    fYSpeed = 0;

                    if (0 != m_iTurn)
                    {
                        bIsShowRun = true;
                        posi.x = Mathf.Clamp(posi.x - Time.deltaTime * m_fXSpeed * m_fStem, m_fCurrentMin, m_fCurrentMax);
                    }
                }
            }
            else	// in ai move state
            {
                bIsShowRun = true;
                // Network-driven players ease toward the last SetFixPosi target at a rate of 5 per
                // second, with no clamping or raycast.
                posi.y = Mathf.Lerp(posi.y, fFixY, Time.deltaTime * 5);

                posi.x = Mathf.Lerp(posi.x, fFixX, Time.deltaTime * 5);
            }

            // use run
            if (!bIsShowRun)
            {
                SwitchType(eType.NORMAL);
            }
            else
            {
                // SwitchType turns RUN_RIGHT into RUN_LEFT when m_iTurn is negative.
                SwitchType(eType.RUN_RIGHT);

                if (!m_bIsAI)
                {
                    RaycastHit hit;

                    // The ray starts one radius behind the last target along the motion and spans
                    // the step plus two radii, so it finds ground within the body's reach.
                    Vector3 vDir = posi - vLastPosi;
                    Vector3 vOrigin = vLastPosi - vDir.normalized * m_fPlayerRadius;

                    Debug.DrawLine(vOrigin, posi + vDir * 3);
                    if (Physics.Raycast(vOrigin, vDir, out hit, vDir.magnitude + m_fPlayerRadius * 2, m_iGroundMask))
                    {
                        // On a hit, the target moves one radius off the surface along its normal.
                        // Its y never passes the attempted y, so a hit can hold the player back
                        // but not carry it forward.
                        Vector3 next = hit.point + hit.normal * m_fPlayerRadius;

                        if (posi.y < next.y)
                        {
                            next.y = posi.y;
                        }
                        posi = next;


                        Debug.DrawRay(hit.point, hit.normal, Color.magenta);
                    }

                }
            }


            // Eases the shown position toward the target. Posi, X, Y and the network send read
            // this eased value.
            trans.position = Vector3.Lerp(trans.position, posi, Time.deltaTime * 10);
            vLastPosi = posi;
        }


        if (null != m_mats)
        {
            // Materials are written only when the colour has changed since the last write.
            if (m_lastColor != m_color)
            {
                int imatlen = m_mats.Length;
                for (int _i = 0; _i < imatlen; ++_i)
                {
                    m_mats[_i].color = m_color;
                }
                m_lastColor = m_color;
            }
        }



        // Effect timing stops once End has run.
        if (!m_bIsEnd)
        {
            CheckState();
        }
    }


    /// <summary>
    /// Narrows the x clamp range using ground-layer hits along a 100-unit horizontal line through
    /// the target. The max becomes the smallest hit x (at most m_fMaxX) and the min the largest hit
    /// x (at least m_fMinX), and each is then moved inward by the radius. This applies to local
    /// players only.
    /// </summary>
    void PingSide()
    {
        if (!m_bIsAI)
        {
            Debug.DrawLine(posi - Vector3.right * 50, posi + Vector3.right * 50);
            RaycastHit[] hits;

            float fMinX = m_fMinX;
            float fMaxX = m_fMaxX;

            hits = Physics.RaycastAll(posi - Vector3.right * 50, Vector3.right, 100, m_iGroundMask);
            if (null != hits && hits.Length > 0)
            {
                foreach (RaycastHit hit in hits)
                {
                    if (hit.point.x < fMaxX)
                    {
                        fMaxX = hit.point.x;
                    }
                }
                hits = null;

            }



            hits = Physics.RaycastAll(posi + Vector3.right * 50, -Vector3.right, 100, m_iGroundMask);
            if (null != hits && hits.Length > 0)
            {
                foreach (RaycastHit hit in hits)
                {
                    if (hit.point.x > fMinX)
                    {
                        fMinX = hit.point.x;
                    }
                }
                hits = null;
            }

            m_fCurrentMax = fMaxX - m_fPlayerRadius;
            m_fCurrentMin = fMinX + m_fPlayerRadius;
        }
    }



    /// <summary>
    /// Packs changes not yet sent: bit 3 (8) for go, bit 4 (16) for stop, bit 5 (32) for slime
    /// enter, bit 6 (64) for slime leave. Each flag is cleared once sent, so a change goes out once
    /// and the result is 0 when nothing changed. For example, Go(true) and OnSlimeEnter since the
    /// last call give 8 | 32 = 40. A pending move only clears its flag and adds no bit.
    /// </summary>
    public byte GetCommand()
    {
        byte btCommand = 0;
        if (!m_bIsSendMove)
        {
            m_bIsSendMove = true;
        }
        if (!m_bIsSendGo)
        {
            m_bIsSendGo = true;

            if (bIsGo)
            {
                btCommand |= 1 << 3;
            }
            else
            {
                btCommand |= 1 << 4;
            }
        }

        if (!m_bIsSendOnSlime)
        {
            m_bIsSendOnSlime = true;
            if (m_bIsOnSlime)
            {
                btCommand |= 1 << 5;
            }
            else
            {
                btCommand |= 1 << 6;
            }
        }

        return btCommand;
    }

    /// <summary>
    /// Reverse of GetCommand. If both bits of a pair are set, stop wins over go and slime enter
    /// wins over slime leave.
    /// </summary>
    public void SetCommand(byte btControlKey)
    {
        if ((btControlKey & (1 << 4)) != 0)
        {
            Go(false);
        }
        else if ((btControlKey & (1 << 3)) != 0)
        {
            Go(true);
        }
        if ((btControlKey & (1 << 5)) != 0)
        {
            OnSlimeEnter();
        }
        else if ((btControlKey & (1 << 6)) != 0)
        {
            OnSlimeLeave();
        }
    }

    /// <summary>
    /// Ignored while SUPER. The respawn point only moves forward: a stored y of 30 with the player
    /// at y 42 becomes the position 5 above, at y 47. Indicators are hidden, the camera stops
    /// following, and the DIE type makes IsDie true until Recover.
    /// </summary>
    public void Die()
    {
        if (m_bIsSuper)
        {
            return;
        }
        if (m_vRespownPoint.y < trans.position.y)
        {
            m_vRespownPoint = trans.position + Vector3.up * 5;
        }
        foreach (GameObject go in states)
        {
            if (null == go)
            {
                continue;
            }
            go.active = false;
        }
        Debug.LogError(m_type);
        if (null != m_camFollow)
        {
            m_camFollow.enabled = false;
        }
        Go(false);
        SwitchType(eType.DIE);
    }

    /// <summary>
    /// Same sequence as Die, ending in LIGHTING.
    /// </summary>
    public void Shock()
    {
        if (m_bIsSuper)
        {
            return;
        }
        if (m_vRespownPoint.y < trans.position.y)
        {
            m_vRespownPoint = trans.position + Vector3.up * 5;
        }
        foreach (GameObject go in states)
        {
            if (null == go)
            {
                continue;
            }
            go.active = false;
        }
        Debug.LogError(m_type);
        if (null != m_camFollow)
        {
            m_camFollow.enabled = false;
        }
        Go(false);
        SwitchType(eType.LIGHTING);
    }

    /// <summary>
    /// Same sequence as Die, ending in STUCK.
    /// </summary>
    public void Stuck()
    {
        if (m_bIsSuper)
        {
            return;
        }
        if (m_vRespownPoint.y < trans.position.y)
        {
            m_vRespownPoint = trans.position + Vector3.up * 5;
        }

        foreach (GameObject go in states)
        {
            if (null == go)
            {
                continue;
            }
            go.active = false;
        }

        Debug.LogError(m_type);
        if (null != m_camFollow)
        {
            m_camFollow.enabled = false;
        }
        Go(false);
        SwitchType(eType.STUCK);
    }

    bool m_bIsSendRecover = true;
    /// <summary>
    /// CheckState calls this when a FREEZE, STUCK or SHOCK effect ends. It restores the light and
    /// the camera and moves the player to the respawn point, with x taken from the rope table. The
    /// player then idles if input is below 0.07, and otherwise runs and goes again.
    /// </summary>
    public void Recover()
    {

        if (null != m_lightMat)
        {
            m_lightColor.a = 1.0f;

            m_lightMat.color = m_lightColor;
        }

        fYSpeed = 0;
        if (null != m_camFollow)
        {
            m_camFollow.enabled = true;
        }
        m_vRespownPoint.x = RopeController.m_arfRopeX[m_iRopeIndex];
        trans.position = m_vRespownPoint;
        posi = trans.position;
        m_bIsSendRecover = false;

        if (m_fInput < 0.07f)
        {
            SwitchType(eType.NORMAL);
        }
        else
        {
            SwitchType(eType.RUN_RIGHT);
            Go(true);
        }
    }

    public void OnFinish(Transform transHook, Transform transHookRoot)
    {
    }

    /// <summary>
    /// Run types follow the steering sign; with m_iTurn at 0 the requested type stands. Nothing
    /// happens if the type is unchanged. Switching away from DIE, STUCK or LIGHTING hides every
    /// indicator, because IsDie is checked before m_type changes. The matching arGO object is shown
    /// and the rest are hidden. m_mats gets that object's materials tinted with m_color, or null
    /// for an out-of-play type or an empty slot, which stops Update from tinting.
    /// </summary>
    void SwitchType(eType type)
    {
        if (0 != m_iTurn)
        {
            if (type == eType.RUN_RIGHT
                || type == eType.RUN_LEFT)
            {
                if (m_iTurn > 0)
                {
                    type = eType.RUN_RIGHT;
                }
                else
                {
                    type = eType.RUN_LEFT;
                }
            }
        }
        if (type != m_type)
        {
            Debug.Log("switch type " + type);
            if (IsDie())
            {
                m_bIsSendRecover = false;
                foreach (GameObject go in states)
                {
                    if (null == go)
                    {
                        continue;
                    }
                    go.active = false;
                }
            }
            m_type = type;

            int index = (int)type;



            for (int tp = 0; tp < arGO.Length; ++tp)
            {
                if (tp == index)
                {
                    if (null != arGO[tp])
                    {
                        arGO[tp].SetActiveRecursively(true);
                        if (IsDie())
                        {
                            m_mats = null;
                        }
                        else
                        {
                            Renderer[] renders = arGO[tp].GetComponentsInChildren<Renderer>();
                            if (null != renders)
                            {
                                int irenderlen = renders.Length;
                                m_mats = new Material[irenderlen];

                                for (int _i = 0; _i < irenderlen; ++_i)
                                {
                                    // Renderer.material returns this renderer's own instance, so
                                    // tinting does not change the shared asset.
                                    m_mats[_i] = renders[_i].material;

                                    m_mats[_i].color = m_color;
                                }

                            }
                        }
                    }
                    else
                    {
                        m_mats = null;
                    }
                }
                else
                {
                    if (null != arGO[tp])
                    {
                        arGO[tp].SetActiveRecursively(false);
                    }
                }

            }
        }
    }

    #endregion

    public float Input { get { return m_fInput; } }
    public float MaxSpeedCurrent { get { return m_fMaxSpeedCurrent; } }
    public float MaxSpeed { get { return m_fMaxSpeed; } }

    public void OnUseSkill(eEffectName eEffect)
    {
        EffectManager.GetEffect(eEffect, trans);
    }

    public void OnDropBarrier()
    {
        EffectManager.GetEffect(eEffectName.DROP_BARRIER, trans);
    }

    public void OnEmptyTarget(eEffectName eEffect)
    {
        // A new empty object 20 units above the player serves as the fly effect's target.
        GameObject flyTargetGo = new GameObject("emptyTarget");
        Transform transFlyTarget = flyTargetGo.transform;
        transFlyTarget.position = trans.position + Vector3.up * 20;
        EffectManager.GetFlyEffect(trans.position, eEffect, transFlyTarget, true);

    }

    public void OnFlySkill(GamePlayer source, eEffectName eEffect)
    {
        EffectManager.GetFlyEffect(source.transform.position, eEffect, trans, false);
    }

    public void OnApplySkill(eEffectName eOnHit)
    {
        EffectManager.GetEffect(eOnHit, trans);
    }

    /// <summary>
    /// These read the eased transform, not the target posi. The X and Y setters move both at once,
    /// skipping the easing.
    /// </summary>
    public Vector3 Posi { get { return trans.position; } }
    public float Y {
        get { return trans.position.y; }
        set { posi.y = value; trans.position = posi; }
    }
    public float X
    {
        get { return trans.position.x; }
        set { posi.x = value; trans.position = posi; }
    }



    /// <summary>
    /// Y goes out in tenths and is truncated, so 123.47 becomes 1234. x maps from the lane to
    /// 0..254, so x = 0 gives 20.88 * 6.18, which is byte 129.
    /// </summary>
    public void SendC2G_CharPosi()
    {
        NetProtocol.kC2G_CharPosi.iX = (int)(Y * 10);
        NetProtocol.kC2G_CharPosi.btRope = (byte)((trans.position.x - m_fMinX) * m_fXRatio);

        Main.m_kNetBase.SendGameMessage(NetProtocol.kC2G_CharPosi);
    }

    /// <summary>
    /// Switches this player to network-driven movement. Decoding reverses SendC2G_CharPosi: 1234
    /// becomes y 123.4, and byte 129 becomes about -0.01. A new target at smaller x sets m_iTurn to
    /// 1, matching local steering, where a positive stem lowers x.
    /// </summary>
    public void SetFixPosi(NetProtocol.G2C_CharPosi data)
    {
        m_bIsAI = true;

        float fGetPosiy = data.iX * 0.1f;
        fFixY = fGetPosiy;

        float fGetPosix = data.btRope * m_fXInverseRatio + m_fMinX;

        if (fFixX > fGetPosix)
        {
            m_iTurn = 1;
        }
        else
        {
            m_iTurn = -1;
        }
        fFixX = fGetPosix;
    }

    public void SetCharCommend(byte btCmd)
    {
        SetCommand(btCmd);
    }
    /// <summary>
    /// A null object puts the point 5 above the player. A RespawnAddon gives its own x and y. A
    /// collider keeps the player's x and sets y to the bounds centre plus the full height plus 5:
    /// centre 10 and height 4 give 19, which is 7 above the top at 12. Otherwise the object's y is
    /// used. In every case z is the player's.
    /// </summary>
    public void SetRespownPoint(GameObject go)
    {
        // on die set respawn point
        Vector3 vTransPosi = trans.position;

        if (null == go)
        {
            m_vRespownPoint = vTransPosi + new Vector3(0, 5, 0);
        }
        else
        {

            RespawnAddon addon = go.GetComponent<RespawnAddon>();
            if (null != addon)
            {
                m_vRespownPoint = new Vector3(addon.vPoint.x, addon.vPoint.y, vTransPosi.z);
            }
            else
            {
                Collider coll = go.collider;
                Transform transGo = go.transform;

                if (null != coll)
                {
                    m_vRespownPoint = new Vector3(vTransPosi.x, coll.bounds.center.y + coll.bounds.size.y + 5, trans.position.z);
                }
                else
                {
                    m_vRespownPoint = new Vector3(vTransPosi.x, transGo.position.y, vTransPosi.z);
                }
            }
        }
    }

    /// <summary>
    /// Respawn x comes from the rope table; y and z stay at the current position.
    /// </summary>
    public void SetRespownPoint()
    {
        m_vRespownPoint = new Vector3(RopeController.m_arfRopeX[m_iRopeIndex], trans.position.y, trans.position.z);
    }

    /// <summary>
    /// The three out-of-play types. While any of them is set, Move is ignored and Update fades the
    /// light instead of moving the player.
    /// </summary>
    public bool IsDie()
    {
        if (eType.DIE == m_type||
            eType.STUCK == m_type||
            eType.LIGHTING == m_type)
            return true;
        return false;
    }
}
