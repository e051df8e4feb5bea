/*
 * Controls one runner that climbs one of three ropes, driven either by local stem input or by
 * command bytes and sync data received for it. Awake resets state and disables the component.
 * StartGame places the runner on its rope, switches to RUN and enables Update. Update moves jumps
 * between ropes, raises height while boosting, pushes tint changes to materials and calls
 * CheckState, which expires timed skill states and recomputes speed. GetCommand packs pending
 * jump, boost and slime changes into one byte, each reported once through its m_bIsSend flag, and
 * SetCommand unpacks such a byte into Go, Jump and slime calls.
 */
#region 命名空间
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#endregion

/// <summary>
/// 玩家
/// </summary>
public class RopePlayer : GamePlayer {
    #region 变量
    /// <summary>
    /// Ground speed multiplier while on slime.
    /// </summary>
    private const float m_fOnSlimeSpeed = 0.3f;

    /// <summary>
    /// 玩家状态
    /// </summary>
    public enum eType {
        /// <summary>
        /// Each value's ordinal selects the arGO actor that SwitchType shows, so NORMAL is arGO[0]
        /// and RUN is arGO[1].
        /// </summary>
        NORMAL,
        RUN,
        JUMP_RIGHT,
        JUMP_LEFT,
        HURRAY,
        DIE,
        LOSS,
        WIN,
        /// <summary>
        /// NUM is the starting m_type, so the first SwitchType call always sees a change and runs.
        /// </summary>
        NUM,

    }

    /// <summary>
    /// One active timed skill effect: the material that caused it and the Time.time at which
    /// CheckState ends it.
    /// </summary>
    public class PlayerState {
        public SkillMaterial prop;
        public float fEndTime;
        public EffectAddon effect;

    }
    /// <summary>
    /// Stem latch. True means the stick is back inside the dead zone and a new stem jump may start.
    /// SetStem clears it when it jumps, and Recover sets it.
    /// </summary>
    public bool bIsRecorver = true;

    /// <summary>
    /// Half-width of the stem dead zone: values strictly between -0.4 and 0.4 count as centred.
    /// </summary>
    float m_fGate = 0.4f;
    private bool m_bIsOnSlime;
    /// <summary>
    /// Each m_bIsSend flag that is false marks a change GetCommand has not yet reported; GetCommand
    /// sets it back to true when it packs the bit.
    /// </summary>
    private bool m_bIsSendOnSlime = true;
    /// <summary>
    /// Multiplied into m_fSpeed in CheckState: 1 normally, m_fOnSlimeSpeed while on slime.
    /// </summary>
    private float m_fGroundSpeed = 1f;

    /// <summary>
    /// Inputs received since the last GetCharMove, which averages and empties the queue.
    /// </summary>
    public Queue<float> queuefInput = new Queue<float>();
    /// <summary>
    /// Filled element by element by SetCharMove and handed out by GetCharMove.
    /// </summary>
    byte[] arbCommand = new byte[2];

    float m_fStemLast;
    int iTargetRope;

    /// <summary>
    /// fFixY is the height correction still to apply. SetCharMove sets it to the sync error and
    /// SetFixPosi to an upward gap, and the boosting branch of Update bleeds it into y.
    /// </summary>
    float fTargetY;
    float fFixY;
    float fCharMoveCommandTime;

    bool m_bIsSendJump;
    bool m_bIsSendGo = false;
    bool m_bIsSendHurt;
    bool m_bIsSendRecover = true;
    public eType m_type = eType.NUM;    //玩家状态
    Vector3 m_vRespownPoint;

    int iCurrentCommandIndex;
    UnityEngine.Rect rNagGateRect = new UnityEngine.Rect(Screen.width * 0.37f,
                                                         Screen.height * 0.82f,
                                                         Screen.width * 0.15f,
                                                         Screen.height * 0.04f);

    UnityEngine.Rect rGateRect = new UnityEngine.Rect(Screen.width * 0.52f,
                                                      Screen.height * 0.82f,
                                                      Screen.width * 0.15f,
                                                      Screen.height * 0.04f);

    public bool bIsGo;       //是否加速 

    bool bIsOnGround;    //是否已经碰地
    public Vector3 posi;       //位置

    float fYSpeed;        //Y轴速度

    Transform trans;                 //trans

    public float fJumpHeight;         //弹跳高度一
    public int iJumpCount;            //跳跃次数
    public float fJumpHeight2;        //弹跳高度二

    /// <summary>
    /// One actor object per eType ordinal; only the current type's actor is active.
    /// </summary>
    public GameObject[] arGO = new GameObject[8];               //actor

    AnimationState runAnime;         //run动作

    public CameraFollow m_camFollow; //相机控制器
    float m_fOriInput;

    public float m_fInput;           //输入速度
    public float m_fMaxSpeed;        //最大速度
    /// <summary>
    /// Max speed after skill modifiers, recomputed by CheckState on each frame it runs.
    /// </summary>
    public float m_fMaxSpeedCurrent;        //最大速度
    public List<PlayerState> m_listState;
    public bool bIsAI;
    private Color m_slowColor = new Color(0.22f, 0.78f, 1f, 1f);
    public bool m_bIsSuper = false;

    public GameObject[] states;
    public GameObject goEffect;

    private Color m_color = Color.white;

    private Color m_lastColor;
    /// <summary>
    /// Materials of the current actor that receive m_color. Null while dead or while the actor is
    /// missing.
    /// </summary>
    Material[] m_mats;

    public bool m_bJumpRight = false;

    /// <summary>
    /// Jump arc data. Jump sets the origin and end time, and Update moves from origin to target
    /// over m_fJumpInterval.
    /// </summary>
    public float m_fJumpEndTime = 0f;
    public float m_fJumpTargetX = 0f;
    public float m_fJumpTargetY = 0f;
    public float m_fJumpOriX = 0f;
    public float m_fJumpOriY = 0f;

    float m_fJumpRatio = 0.5f;
    float m_fJumpInterval = 0.5f;
    protected float m_fWaitStemInterval = 0.03f;
    protected float m_fNextJumpInterval;
    public bool m_bIsWaitStem = false;
    protected int m_iRopeIndex = 1;
    private bool m_bIsEnd;
    public float m_fWaitStemTime;

    public GameObject m_rightNote;
    public GameObject m_leftNote;
    #endregion

    #region 特殊函数
    /// <summary>
    /// 初始化
    /// </summary>
    void Awake() {
        ShowRightTurnNote(false);
        ShowLeftTurnNote(false);
        m_bIsEnd = false;
        m_color = Color.white;
        m_bIsOnSlime = false;
        m_bIsSendOnSlime = true;
        m_fGroundSpeed = 1f;
        iJumpCount = 0;
        m_bIsSendJump = true;
        m_bIsSendGo = false;
        // The run animation comes from arGO[1], the RUN actor; End and CheckState set its speed.
        Animation anim = arGO[1].animation;
        if (null != anim && null != anim.clip) {
            runAnime = anim[anim.clip.name];
        }

        SwitchType(eType.NORMAL);
        m_fMaxSpeedCurrent = m_fMaxSpeed;
        m_listState = new List<PlayerState>();

        if (null != goEffect) {
            goEffect.SetActiveRecursively(bIsGo);
        }

        m_bIsSuper = false;
        LoadStatePrefab();

        trans = transform;
        posi = trans.position;

        // Disabled until StartGame, so Update and CheckState do not run on an unplaced runner.
        enabled = false;
    }
    
    public void StartGame() {
        // m_iRopeIndex starts at 1, so the runner begins on that rope's x at height 1.
        posi.x = RopeController.m_arfRopeX[m_iRopeIndex];
        posi.y = 1f;
        trans.position = posi;

        SwitchType(eType.RUN);

        enabled = true;
    }
    /// <summary>
    /// 加载效果prefab
    /// </summary>
    public void LoadStatePrefab() {
        for (int i = 0; i < states.Length; i++) {
            if (null != states[i]) {
                states[i].active = false;
            }
        }
    }
    #region 取得状态函数

    /// <summary>
    /// 起跳
    /// </summary>
    /// <param name="iTargetRope">指定列</param>
    public void Jump(int iTargetRope) {
        // Jumping to the current rope does nothing; the direction comes from comparing rope
        // indices.
        if (iTargetRope == m_iRopeIndex) {
            return;
        }

        bool bIsRight = iTargetRope > m_iRopeIndex;

        if (m_type == eType.DIE) {
            return;
        }

        if (iTargetRope >= RopeController.m_arfRopeX.Length) {
            return;
        }

        // When a jump is already in flight, its origin and end time are kept, so retargeting
        // mid-air continues the same arc toward the new rope.
        if (m_type != eType.JUMP_LEFT && m_type != eType.JUMP_RIGHT) {
            m_fJumpOriX = trans.position.x;
            m_fJumpOriY = trans.position.y;
            m_fJumpEndTime = Time.time + m_fJumpInterval;
        }

        m_iRopeIndex = iTargetRope;

        m_bJumpRight = bIsRight;
        // The jump is marked for GetCommand to report.
        m_bIsSendJump = false;
        m_fJumpTargetX =RopeController.m_arfRopeX[ m_iRopeIndex];
        // Target height is origin plus max speed × 0.5 × input. For example, max speed 20 and
        // input 0.8 land 8 units above the origin.
        m_fJumpTargetY = m_fJumpOriY + m_fMaxSpeedCurrent * m_fJumpRatio * m_fInput;
        if (bIsRight) {
            SwitchType(eType.JUMP_RIGHT);
        } else {
            SwitchType(eType.JUMP_LEFT);
        }
    }


    /// <summary>
    /// 碰水
    /// </summary>
    public void OnSlimeEnter() {
        Debug.Log("slime enter");
        m_bIsOnSlime = true;
        m_bIsSendOnSlime = false;
        // Only m_fGroundSpeed changes movement; the slow-down takes effect at the next CheckState.
        m_fGroundSpeed = m_fOnSlimeSpeed;
    }


    /// <summary>
    /// 离开水
    /// </summary>
    public void OnSlimeLeave() {
        Debug.Log("slime leave");
        m_bIsOnSlime = false;
        m_bIsSendOnSlime = false;
        m_fGroundSpeed = 1f;
    }


    /// <summary>
    /// 进入准备状态
    /// </summary>
    public void Ready(float fTime) {
        Go(false);

    }

    /// <summary>
    /// 预备倒计时
    /// </summary>
    /// <param name="fTime"></param>
    public void CountDown(float fTime) {


    }
    /// <summary>
    /// 结束
    /// </summary>
    public void End() {
        Go(false);
        // runAnime is dereferenced without a check, so it must have been found in Awake.
        runAnime.speed = 0;
        m_bIsEnd = true;
    }
    /// <summary>
    /// 欢呼
    /// </summary>
    public void Hurray() {
        // Hides every skill state visual and stops Update before showing the cheer actor.
        foreach (GameObject go in states) {
            if (null != go) {
                go.active = false;
            }
        }
        enabled = false;

        m_color.a = 1f;
        SwitchType(eType.HURRAY);
    }
    public void ResetColor() {
        m_color = Color.white;
    }
    /// <summary>
    /// 胜利
    /// </summary>
    public void Win() {
        SwitchType(eType.WIN);
    }
    /// <summary>
    /// 失败
    /// </summary>
    public void Loss() {
        SwitchType(eType.LOSS);
    }
    #endregion


    #region 直接调用函数

    /// <summary>
    /// 按下加速板
    /// </summary>
    /// <param name="bValue"></param>
    public void Go(bool bValue) {
        // After End, boosting cannot be turned back on.
        if (bValue && m_bIsEnd) {
            bValue = false;
        }
        if (bIsGo != bValue) {
            bIsGo = bValue;
            if (null != goEffect) {
                goEffect.SetActiveRecursively(bIsGo);
            }
            // Outside a jump, both branches switch to RUN; during a jump the state is left to
            // finish. Each real change is queued for GetCommand.
            if (m_type != eType.JUMP_RIGHT && m_type != eType.JUMP_LEFT) {
                if (!bIsGo) {
                    SwitchType(eType.RUN);
                } else {

                    SwitchType(eType.RUN);
                }
            }
            m_bIsSendGo = false;
        }
    }


    /// <summary>
    /// 设置输入
    /// </summary>
    /// <param name="fSpeed"></param>
    public void SetInput(float fSpeed) {
        m_fInput = fSpeed;
        // Every input is also queued so GetCharMove can send the average.
        queuefInput.Enqueue(m_fInput);
    }
    #endregion

    public void SetStem(float fStem) {
        if (bIsRecorver) {
            int iTarget = -1;
            
            // Example: at rope 1, stem 0.5 targets rope 2 and -0.4 targets rope 0. A target
            // outside 0..2 is ignored and leaves the latch set. A taken jump clears the latch, so
            // a held stick jumps only once until it returns inside the dead zone.
            if (fStem > -m_fGate && fStem < m_fGate) {
                return;
            }
            if (fStem >= m_fGate) {
                iTarget = m_iRopeIndex + 1;
            } else if (fStem <= -m_fGate) {
                iTarget = m_iRopeIndex - 1;
            }

            if (iTarget >= 0 && iTarget < 3) {
                iTargetRope = iTarget;
                bIsRecorver = false;
                Jump(iTargetRope);
            }
        } else if (fStem > -m_fGate && fStem < m_fGate) {
            bIsRecorver = true;
        }
    }
    /// <summary>
    /// 移动
    /// </summary>
    void Update() {

        // While dead, posi is left unchanged, so the runner stays where it died.
        if (m_type == eType.DIE) {  //死亡
        } else if (m_type == eType.JUMP_RIGHT || m_type == eType.JUMP_LEFT) {
            Debug.DrawLine(new Vector3(m_fJumpOriX, 0, 0), new Vector3(m_fJumpTargetX, 0, 0));
            if (Time.time < m_fJumpEndTime) {
                // fRatio falls from 1 at jump start to 0 at the end. y blends from origin to
                // target and adds PingPong(fRatio, 0.5) × 2, a hump that is 0 at both ends and 1
                // unit high halfway.
                float fRatio = (m_fJumpEndTime - Time.time) / m_fJumpInterval;
                
                posi.y = Mathf.Lerp(m_fJumpTargetY, m_fJumpOriY, fRatio) + Mathf.PingPong(fRatio, 0.5f) * 2;
            } else {
                posi.y = m_fJumpTargetY;
            }
            if (m_type == eType.JUMP_RIGHT) {
                // x moves 30 units per second toward the target rope and snaps to it once reached
                // or passed, ending the jump in RUN.
                posi.x -= 30f * Time.deltaTime;
                if (posi.x <= m_fJumpTargetX) {
                    posi.x = m_fJumpTargetX;
                    SwitchType(eType.RUN);
                    return;
                }
            } else {
                posi.x += 30f * Time.deltaTime;
                if (posi.x >= m_fJumpTargetX) {
                    posi.x = m_fJumpTargetX;
                    SwitchType(eType.RUN);
                    return;
                }
            }
            // A jump also ends within 0.2 of the target, without snapping x.
            float fXDist = Mathf.Abs(m_fJumpTargetX - posi.x);
            if ( fXDist< 0.2f) {
                SwitchType(eType.RUN);
            }
        } else if (bIsGo) { //奔跑
            // The correction eases in two steps per frame. Example: fFixY 2 and deltaTime 0.02
            // give an offset of 0.04 (fFixY becomes 1.96), then a Lerp offset of 0.1568 (fFixY
            // becomes 1.8032), adding 0.1968 plus speed × deltaTime to y. Below 0.1 the remainder
            // is dropped.
            float fOffsetY = fFixY;
            fFixY = Mathf.Lerp(fFixY, 0, Time.deltaTime);
            fOffsetY -= fFixY;
            if (Mathf.Abs(fFixY) < 0.1f) {
                fFixY = 0;
            }
            if (bIsGo) {
                fYSpeed = m_fSpeed;
            } else {
                fYSpeed = 0;
            }
            float fLerpOffset = Mathf.Lerp(0, fFixY, 4f * Time.deltaTime);
            fFixY -= fLerpOffset;
            if (Mathf.Abs(fFixY) < 0.1f) {
                fLerpOffset = 0;
            }
            posi.y += fOffsetY + Time.deltaTime * fYSpeed + fLerpOffset;
        }
        trans.position = posi;

        if (null != m_mats) {
            // Materials are written only when the tint changed since the last frame.
            if (m_lastColor != m_color) {
                for (int i = 0, iLen = m_mats.Length; i < iLen; i++) {
                    m_mats[i].color = m_color;
                }
                m_lastColor = m_color;
            }

        }
        // After End, CheckState stops, so speeds and skill states freeze.
        if (!m_bIsEnd) {
            CheckState();
        }

    }
    #region 取得command
    /// <summary>
    /// Bits: 0x02 or 0x04 for a jump to rope 1 or rope 2, 0x08 boost on, 0x10 boost off, 0x20 slime
    /// enter, 0x40 slime leave. Each part is packed only while its send flag is false and then
    /// marked sent, so a result of 0 means nothing changed.
    /// </summary>
    public byte GetCommand() {
        byte btValue = 0;
        if (!m_bIsSendJump) {

            if (m_iRopeIndex == 0) {
                btValue = (byte)(btValue | 0x01);
            }
            if (m_iRopeIndex == 1) {
                btValue = (byte)(btValue | 0x02);
            } else {
                btValue = (byte)(btValue | 0x04);
            }

            m_bIsSendJump = true;
        }

        if (!m_bIsSendGo) {
            m_bIsSendGo = true;

            if (bIsGo) {
                btValue = (byte)(btValue | 0x08);
            } else {
                btValue = (byte)(btValue | 0x10);
            }
        }

        if (!m_bIsSendOnSlime) {
            m_bIsSendOnSlime = true;

            if (m_bIsOnSlime) {
                btValue = (byte)(btValue | 0x20);
            } else {
                btValue = (byte)(btValue | 0x40);
            }
        }

        return btValue;
    }
    #endregion

    /// <summary>
    /// ai控制
    /// </summary>
    /// <param name="btControlKey"></param>
    public void SetCommand(byte btControlKey) {
        #region 加速

        // Boost off wins when both boost bits are set.
        if ((btControlKey & 0x10) != 0) {
            Go(false);
        } else if ((btControlKey & 0x8) != 0) {
            Go(true);
        }
        #endregion

        #region 跳跃
        // The lowest rope bit wins. Forcing m_type to NORMAL makes Jump take a fresh origin and
        // lets it run even from DIE.
        if ((btControlKey & 0x01) != 0) {
            m_type= eType.NORMAL;
            Jump(0);
        } else if ((btControlKey & 0x02) != 0) {
            m_type = eType.NORMAL;
            Jump(1);
        } else if ((btControlKey & 0x04) != 0) {
            m_type = eType.NORMAL;
            Jump(2);
        } 
        #endregion

        #region 碰到水
        if ((btControlKey & 0x20) != 0) {
            OnSlimeEnter();
        } else if ((btControlKey & 0x40) != 0) {
            OnSlimeLeave();
        }
        #endregion
    }

    public void SetFixPosi(float fNewY) {
        // Example: at Y 50, a new height of 70 (gap over 10) is set directly, 55 queues a 5-unit
        // eased correction, and 45 is ignored.
        float fOffset = fNewY - Y;
        if (Mathf.Abs(fOffset) > 10) {
            Y = fNewY;
        } else if (fNewY > Y) {
            fFixY = fOffset;
        }
    }
    /// <summary>
    /// 死亡
    /// </summary>
    public void Die() {
        // Runners under SUPER ignore death.
        if (m_bIsSuper) {                //无敌直接跳过
            return;
        }

        // The respawn point is raised to 5 above the current position when it lies below it.
        if (m_vRespownPoint.y < trans.position.y) {
            m_vRespownPoint = trans.position + Vector3.up * 5;
        }

        foreach (GameObject go in states) {
            if (null != go) {
                go.active = false;
            }
        }
        Debug.LogError(m_type);
        if (null != m_camFollow) {
            // The camera stops following while dead; Recover re-enables it.
            m_camFollow.enabled = false;
        }
        Go(false);
        SwitchType(eType.DIE);
    }
    /// <summary>
    /// 恢复
    /// </summary>
    public void Recover() {
        bIsRecorver = true;
        fYSpeed = 0;
        if (null != m_camFollow) {
            m_camFollow.enabled = true;
        }
        // The respawn x snaps to the current rope, and y is kept at least 5 above the current
        // height.
        m_vRespownPoint.x =RopeController.m_arfRopeX[m_iRopeIndex];
        if (m_vRespownPoint.y < trans.position.y)
        {
            m_vRespownPoint.y = trans.position.y + 5;
        }
        trans.position = m_vRespownPoint;
        posi = trans.position;
        m_bIsSendRecover = false;
        // With input of 0.07 or more, the runner comes back boosting; otherwise it only runs.
        if (m_fInput < 0.07f) {
            SwitchType(eType.RUN);
        } else {
            SwitchType(eType.RUN);
            Go(true);
        }
    }

    #endregion
    #region 特殊函数

    /// <summary>
    /// 更改类型
    /// </summary>
    /// <param name="type"></param>
    void SwitchType(eType type) {
        // Calls with the current type do nothing. Leaving DIE hides the state visuals and sets
        // m_bIsSendRecover back to false.
        if (type != m_type) {
            if (m_type == eType.DIE) {
                m_bIsSendRecover = false;
                foreach (GameObject go in states) {
                    if (null != go) {
                        go.active = false;
                    }
                }
            }
            m_type = type;
            int iIndex = (int)type;
            // Only the actor at the new type's ordinal is activated. Its renderers' materials are
            // collected and tinted with m_color; Renderer.material gives each renderer its own
            // material instance.
            for (int i = 0; i < arGO.Length; i++) {
                if (i == iIndex) {
                    if (null != arGO[i]) {
                        arGO[i].SetActiveRecursively(true);
                        if (m_type == eType.DIE) {
                            m_mats = null;
                        } else {
                            Renderer[] arChild = arGO[i].GetComponentsInChildren<Renderer>();
                            if (null != arChild) {
                                int iLen = arChild.Length;
                                m_mats = new Material[iLen];
                                for (int j = 0; j < iLen; j++) {
                                    m_mats[j] = arChild[j].material;
                                    m_mats[j].color = m_color;
                                }
                            }
                        }
                    } else {
                        m_mats = null;
                    }
                } else if (null != arGO[i]) {
                    arGO[i].SetActiveRecursively(false);
                }
            }
        }

    }

    public bool IsSuper
    {
        get
        {
            return m_bIsSuper;
        }
    }

    #region 增加状态

    public void SetMaxSpeed(float fValue) {
        m_fMaxSpeed = fValue;
        // The new max applies at once only when no states are active; otherwise CheckState
        // recomputes it from the new base on the next frame.
        if (null != m_listState && m_listState.Count == 0) {
            m_fMaxSpeedCurrent = m_fMaxSpeed;
        }
    }
    /// <summary>
    /// 增加卡车状态
    /// </summary>
    /// <param name="skill"></param>
    public void AddState(Skill skill) {
        foreach (SkillMaterial eProType in skill.arMaterial) {
            if (eProType == null) {
                continue;
            }
            bool bIsFind = false;
            foreach (RopePlayer.PlayerState state in m_listState) {
                // A skill type that is already active is refreshed (new end time and material)
                // instead of stacked.
                if (state.prop.eType == eProType.eType) {
                    state.fEndTime = Time.time + eProType.iDuration;
                    state.prop = eProType;
                    bIsFind = true;
                    break;
                }
            }
            // SUPER shields from freeze: it is not taken at all.
            if (!bIsFind && !(m_bIsSuper && eProType.eType == eSkillType.FREEZE)) {
                RopePlayer.PlayerState state = new PlayerState();
                state.fEndTime = Time.time + eProType.iDuration;
                state.prop = eProType;
                switch (eProType.eType) {
                    case eSkillType.FREEZE:
                        // Freeze kills at once; when it expires, CheckState calls Recover.
                        Die();
                        break;
                    case eSkillType.SLOW:
                        m_color.r = m_slowColor.r;
                        m_color.g = m_slowColor.g;
                        m_color.b = m_slowColor.b;
                        break;
                    case eSkillType.FAST:
                        break;
                    case eSkillType.SUPER:
                        m_bIsSuper = true;
                        break;
                }

                m_listState.Add(state);
                // The state's visual sits at the skill type's ordinal in states; an ordinal past
                // its end is logged instead of shown.
                int iIndex = (int)eProType.eType;
                if (iIndex >= states.Length) {
                    Debug.LogError("out of state index " + eProType.eType + " " + iIndex);
                } else if (null != states[iIndex]) {
                    states[iIndex].active = true;
                }
            }
        }
    }
    /// <summary>
    /// 检查状态
    /// </summary>
    public void CheckState() {
        if (m_listState.Count > 0)
        {
            float fValue = m_fMaxSpeed;
            // Walking backward lets RemoveAt drop expired states without skipping the next one.
            for (int i = m_listState.Count - 1; i >= 0; i--) {
                if (Time.time >= m_listState[i].fEndTime) {
                    switch (m_listState[i].prop.eType) {
                        case eSkillType.FREEZE:
                            Recover();
                            break;
                        case eSkillType.SUPER:
                            m_color.a = 1f;
                            m_bIsSuper = false;
                            break;
                        case eSkillType.SLOW:
                            m_color.r = 1f;
                            m_color.g = 1f;
                            m_color.b = 1f;
                            break;
                           
                    }
                    if (null != states[(int)m_listState[i].prop.eType]) {
                        states[(int)m_listState[i].prop.eType].active = false;
                    }
                    m_listState.RemoveAt(i);

                } else {
                    // An active freeze forces speed 0 and stops the scan, so states at lower
                    // indices are neither expired nor applied until the freeze ends.
                    if (m_listState[i].prop.eType == eSkillType.FREEZE) {
                        fValue = 0f;
                        break;
                    }
                    switch (m_listState[i].prop.eType) {
                        case eSkillType.SUPER:
                            m_color.a = Mathf.PingPong(Time.time, 0.3f) + 0.5f;
                            break;
                        case eSkillType.SLOW:
                            // Example: max 20 with SLOW 5 and FAST 8 gives a current max of 23.
                            fValue -= m_listState[i].prop.iValue;
                            break;
                        case eSkillType.FAST:
                            fValue += m_listState[i].prop.iValue;
                            break;
                    }

                }
            }
            m_fMaxSpeedCurrent = fValue;
        } else {
            m_fMaxSpeedCurrent = m_fMaxSpeed;
        }
        // Example: input 0.5, current max 23 and ground speed 1 give a speed of 11.5 and an
        // animation speed of 1.15.
        m_fSpeed = m_fInput * m_fMaxSpeedCurrent * m_fGroundSpeed;
        runAnime.speed = m_fSpeed / 10f;
    }
    public float Input
    {
        get
        {
            return m_fInput;
        }
    }

    public float MaxSpeedCurrent
    {
        get
        {
            return m_fMaxSpeedCurrent;
        }
    }

    public float MaxSpeed
    {
        get
        {
            return m_fMaxSpeed;
        }
    }

    /// <summary>
    /// 释放技能
    /// </summary>
    /// <param name="eEffect"></param>
    public void OnUseSkill(eEffectName eEffect) {
        EffectManager.GetEffect(eEffect, trans);
    }
    /// <summary>
    /// 抛下护盾
    /// </summary>
    public void OnDropBarrier() {
        EffectManager.GetEffect(eEffectName.DROP_BARRIER, trans);
    }
    /// <summary>
    /// 释放无目标技能
    /// </summary>
    /// <param name="eEffect"></param>
    public void OnEmptyTarget(eEffectName eEffect) {
        GameObject go = new GameObject("emptyTarget");
        Transform trans2 = go.transform;
        trans2.position = trans.position + Vector3.up * 20;
        EffectManager.GetFlyEffect(trans.position, eEffect, trans2, true);
    }

    /// <summary>
    /// 飞技能
    /// </summary>
    /// <param name="source"></param>
    /// <param name="eEffect"></param>
    public void OnFlySkill(RopePlayer source, eEffectName eEffect) {
        EffectManager.GetFlyEffect(source.transform.position, eEffect, trans, false);

    }

    /// <summary>
    /// 应用技能
    /// </summary>
    /// <param name="eOnHit"></param>
    public void OnApplySkill(eEffectName eOnHit) {
        EffectManager.GetEffect(eOnHit, trans);
    }

    #endregion
    #region 访问

    /// <summary>
    /// 取得位置
    /// </summary>
    public Vector3 Posi {
        get { return trans.position; }
    }

    public float Y {
        get {
            return trans.position.y;
        }
        // The setter writes through posi, so Update's next position write keeps the new value.
        set {
            posi.y = value;
            trans.position = posi;
        }
    }

    public float X {
        get {
            return trans.position.x;
        }
        set {
            posi.x = value;
            trans.position = posi;
        }
    }
    public int RopeIndex {
        get {
            return m_iRopeIndex;
        }
        set {
            // Changing the rope here teleports x without a jump arc or a command for GetCommand.
            if (m_iRopeIndex != value) {
                m_iRopeIndex = value;
                posi.x = RopeController.m_arfRopeX[m_iRopeIndex];
                trans.position = posi;
            }
        }
    }

    #region 取得、接受网络数据
    public RopeController.CharMove GetCharMove() {
        // A cube marks where the sync was taken.
        GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
        obj.transform.position = transform.position;
        // The marker of where the sync was taken is gone after a second.
        Destroy(obj, 1f);

        int iLen = queuefInput.Count;
        float fAvgX = 0f;
        // Each queued input is divided by the starting count, giving the mean. An empty queue
        // yields 0 and no division runs.
        while (queuefInput.Count > 0) {
            fAvgX += queuefInput.Dequeue() / iLen;
        }

        RopeController.CharMove move = new RopeController.CharMove();
        move.uiID = uiID;
        move.fY = Y;
        
        move.fAvgSpeed = fAvgX;
        // The move holds this same array object, not a copy.
        move.arbCommand = arbCommand;
        iCurrentCommandIndex = 0;
        fCharMoveCommandTime = Time.time;
        return move;
    }

    public void SetCharMove(RopeController.CharMove move) {
        // Correction is the way from the local height to the new sync target.
        fFixY = move.fY - Y;
        Debug.Log(fFixY);

        GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        obj.transform.position = transform.position;
        Destroy(obj, 1f);

        fTargetY = move.fY;
        // The received average input replaces the local input and drives speed from the next
        // CheckState.
        m_fInput = move.fAvgSpeed;
        for (int i = 0; i < move.arbCommand.Length; i++) {
            arbCommand[i] = move.arbCommand[i];
        }
        iCurrentCommandIndex = 0;
        fCharMoveCommandTime = Time.time;
    }

    public void SetCharCommend(byte btCmd) {
        SetCommand(btCmd);
    }
    #endregion

    /// <summary>
    /// 设置重生点
    /// </summary>
    /// <param name="go"></param>
    public void SetRespownPoint(GameObject go) {
        Vector3 vPosi;
        // Mid-jump, the respawn base is the landing rope's x at the jump's starting height.
        if (m_type == eType.JUMP_LEFT || m_type == eType.JUMP_RIGHT) {
            vPosi = new Vector3(m_fJumpTargetX,m_fJumpOriY, trans.position.z);
        } else {
            vPosi = trans.position;
        }
        // Without an object, the point is 5 above that base.
        if (null == go) {
            m_vRespownPoint = vPosi + new Vector3(0, 5, 0);
        } else {
            RespawnAddon addon = go.GetComponent<RespawnAddon>();
            if (null != addon) {
                m_vRespownPoint = new Vector3(addon.vPoint.x, addon.vPoint.y, vPosi.z);
            } else {
                Collider col = go.collider;
                Transform goTrans = go.transform;
                if (null != col) {
                    // The height is the collider's centre plus its full height plus 5. For
                    // example, centre 10 and size 4 give 19, which is 7 above its top at 12.
                    m_vRespownPoint = new Vector3(vPosi.x, col.bounds.center.y + col.bounds.size.y + 5, trans.position.z);
                } else {
                    m_vRespownPoint = new Vector3(vPosi.x, goTrans.position.y, vPosi.z);
                }
            }
        }
    }

    public void SetRespownPoint() {
        // Mid-jump, the point is the jump's landing spot; otherwise the current rope's x at the
        // current height.
        if (m_type == eType.JUMP_LEFT || m_type == eType.JUMP_RIGHT) {
            m_vRespownPoint = new Vector3(m_fJumpTargetX, m_fJumpTargetY, trans.position.z);
        } else {
            m_vRespownPoint = new Vector3(RopeController.m_arfRopeX[m_iRopeIndex],trans.position.y, trans.position.z);
        }
    }
    #endregion


    public void ShowRightTurnNote(bool bIsShow) {
        if (null != m_rightNote) {
            m_rightNote.SetActive(bIsShow);
        }
    }

    public void ShowLeftTurnNote(bool bIsShow) {
        if (null != m_leftNote) {
            m_leftNote.SetActive(bIsShow);
        }
    }
    #endregion
}
