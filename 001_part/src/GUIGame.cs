/*
 * Runs a timed side-scrolling game in which a looping background scrolls left, traps ride along
 * with it, and a button press makes the monster jump. Init loads textures, builds the buttons and
 * a starting trap queue, then waits for the loader. StartUI enables the component in READY, and
 * Update drives a READY → START → END state machine. During START, fCurrentX measures the scroll
 * in background widths. Each trap it passes moves from queuefTraps to queuefPassedTraps, and a hit
 * sounds only when no jump cooldown is active. OnGUI draws everything from the rects that Update
 * maintains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIGame : GUIBase
{
    private enum eState
    {
        READY = 0,
        START,
        END,
    }

    private const float fClickOffset                        = 0.3f;
    private const float fPassedOffset                       = 0.3f;

    // 게임 종료시간 (초)
    float               fEndTime                            = 10.0f;
    // 게임 지속시간 (초)
    float               fInterval                           = 60.0f;
    float               fTimeBase                           = 30.0f;

    /// <summary>
    /// This starting value is overwritten on every START frame by the speed ramp in UpdateStart.
    /// </summary>
    public float        fSpeed = 10.0f                      ;
    // 게임 시작시간 속도 (px / sec)
    private float       fOriSpeed                           = 280.0f;
    // 게임 종료시간 속도 (px / sec)
    private float       fNewSpeed                           = 400.0f;

    TextureLoader       m_loader                            ;
    GUIUtilButton       m_btn                               ;
    GUIUtilButton       m_btnExit                           ;

    float               fCurrentX                           ;

    /// <summary>
    /// Holds Screen.width minus the background width: once rCurrent.x drops below it, the
    /// background's right edge is on screen and a second copy is needed.
    /// </summary>
    private float       fOffset                             ;
    private Rect        rCurrent                            ;
    private Rect        rNew                                ;
    bool                m_bIsDrawNew                        ;
    private Texture2D   m_texBG                             ;

    // 클릭 쿨다운 시간
    private float       fClickColdDownInterval              = 0.7f;
    // 쿨다운 종료시간
    private float       fClickColdDownEnd                   = -1.0f;

    // 장애물 위치 큐
    public Queue<float> queuefTraps                         ;
    // 통과한 장애물 위치 큐
    public Queue<float> queuefPassedTraps                   ;
    // 몬스터 위치로 이동하는 장애물
    private float       fClickOffsetScaled                  = 0.2f;
    /// <summary>
    /// Size and y come from the "trap" entry; only x is changed while drawing.
    /// </summary>
    private Rect        rTrap                               ;
    /// <summary>
    /// The group is offset by fClickOffsetScaled from the background, so a trap at position p
    /// reaches screen x fClickOffsetScaled just as fCurrentX passes p, because -p*width + offset +
    /// p*width = offset.
    /// </summary>
    private Rect        rTrapGroup                          ;
    /// <summary>
    /// This group has no offset, because DelTrap already adds the offset into each passed position.
    /// </summary>
    private Rect        rTrapPassedGroup                    ;
    private Texture2D   m_texMon                            ;
    private Texture2D   m_texTrap                           ;
    /// <summary>
    /// The running end of the trap sequence; each AddTrap moves it forward and enqueues it, which
    /// keeps queuefTraps in ascending order.
    /// </summary>
    public float        fTrapMax                            ;

    // 몬스터 위치
    private Rect        rGroup                              ;
    // 몬스터 위치 최소
    private Rect        rGroupMin                           ;
    // 몬스터 위치 최대
    private Rect        rGroupMax                           ;
    // 몬스터 위치 초기값
    private float       fOriGroupY                          ;
    // 몬스터 위치 점프값
    private float       fJumpGroupY                         ;
    // 몬스터 걷는 위치값
    private float       fWalkGroupY                         ;

    // 현재 몬스터 장애물 충돌 허용범위
    private float       fClickMax                           = 0.2f;
    // 몬스터 장애물 충돌 허용범위 최소
    private float       fClickMin                           = 0.2f;

    private eState      eCurrentState                       ;

    //-------------------------------------------------------------

    public override IEnumerator    Init(CInitData dataTmp)
    {
        enabled         = false;
        // The keys btnTrans, exit, bg, trap, monGroup and monGroupMin are read below and must
        // exist.
        Dictionary<string, GUIData>     dData   = GUIManager.GetData(eGUIName.GAME);
        m_loader                = gameObject.AddComponent<TextureLoader>();

        // If the cast fails or there is no monster, no monster texture is requested; m_texMon
        // stays null and OnGUI skips drawing the monster.
        CGameInitData data  = dataTmp as CGameInitData;

        if (null != data && null != data.mon)
        {
            string szTexName    = data.mon.Data.arMonGrowthData[(int)data.mon.GrowthState].szTex;
            m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, szTexName,   SetMonTexture, 0);
        }

        m_btn               = new GUIUtilButton(dData["btnTrans"], m_loader, false);
        RegisterUtil(m_btn, eEventType.CLICK, OnClick, eAudioName.CLICK);

        m_btnExit           = new GUIUtilButton(dData["exit"], m_loader, false);
        RegisterUtil(m_btnExit, eEventType.CLICK, OnExit, eAudioName.CLICK);

        rCurrent            = dData["bg"].rect;
        m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, dData["bg"].szImage,   SetBGTexture, 0);
        // rNew starts just past the right edge; UpdateStart moves it once the background's end
        // comes into view.
        rNew                = new Rect(Screen.width, 0, rCurrent.width, rCurrent.height);

        fOffset             = Screen.width - rCurrent.width;

        // The monster's screen x where traps are judged; on a 1280 wide screen this is 384 px.
        fClickOffsetScaled  = 0.3f * Screen.width;
        Debug.LogError(fClickOffsetScaled);
        rTrapGroup          = new Rect(rCurrent.x + fClickOffsetScaled, rCurrent.y, rCurrent.width * 2, rCurrent.height);
        rTrapPassedGroup    = new Rect(rCurrent.x, rCurrent.y, rCurrent.width * 2, rCurrent.height);

        queuefTraps         = new Queue<float>();
        queuefPassedTraps   = new Queue<float>();

        rTrap               = dData["trap"].rect;
        fTrapMax            = 0.2f;

        // Starting from 0.2 with steps of 0.17 to 0.35, the first trap lands between 0.37 and
        // 0.55, and filling stops at the first position at or past 1.0, so at least three traps
        // are queued.
        while(fTrapMax < 1.0f)
        {
            AddTrap();
        }

        m_loader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, dData["trap"].szImage, SetTrapTexture, 0);

        rGroup              = dData["monGroup"].rect;
        rGroupMin           = dData["monGroupMin"].rect;
        rGroupMax           = rGroup;

        fOriGroupY          = rGroup.y;
        // The jump peak clears the trap height plus one and a half monster heights above the
        // resting y.
        fJumpGroupY         = rGroup.y - rTrap.height - rGroup.height * 1.5f;
        // The walking bob goes only halfway between rest and jump.
        fWalkGroupY         = (fOriGroupY + fJumpGroupY) * 0.5f; ;

        // 개체가 다 로딩되면 넘어감
        while (m_loader.m_bIsLoading)
        {
            // Yields once per frame while the loader reports loading, so Init finishes only after
            // the requested textures have arrived.
            yield return false;
        }

        yield break;
    }

    public void SetMonTexture(Texture2D tex, int iIndex)
    {
        m_texMon    = tex;
    }

    public void SetBGTexture( Texture2D tex, int iIndex )
    {
        m_texBG = tex;
    }

    public void SetTrapTexture(Texture2D tex, int iIndex)
    {
        m_texTrap = tex;
    }

    public override void StartUI( CStartData data )
    {
        eCurrentState   = eState.READY;
        // A 0.1 s READY delay before the game clock starts.
        fEndTime        = Time.time + 0.1f;
        enabled         = true;
    }

    protected void Update()
    {
        switch (eCurrentState)
        {
            case eState.START:
                UpdateStart();
                break;
            case eState.READY:
                UpdateReady();
                break;
            case eState.END:
                UpdateEnd();
                break;
            default:
                break;
        }
    }

    private void UpdateReady()
    {
        if (fEndTime < Time.time)
        {
            // Game length is counted from here, not from StartUI.
            fEndTime        = Time.time + fInterval;
            eCurrentState   = eState.START;
        }
    }

    private void UpdateEnd()
    {
    }

    private void UpdateStart()
    {
        // 게임 끝남 -> 끝 화면
        if( fEndTime < Time.time )
        {
            // The END state has an empty update, so scrolling and trap checks stop here.
            AudioManager.Play(eAudioName.LEVEL_UP, true);
            eCurrentState = eState.END;
            return;
        }

        // 클릭 쿨다운
        if (fClickColdDownEnd > Time.time)
        {
            // The blend weight sin(remaining / 0.7 * π) goes 0 → 1 → 0 over the cooldown, so the
            // monster rises toward fJumpGroupY and settles back; at 0.35 s remaining the weight is
            // 1.
            rGroup.y    = Mathf.Lerp(rGroup.y, fJumpGroupY, Mathf.Sin((fClickColdDownEnd - Time.time) / fClickColdDownInterval * Mathf.PI));

            // A trap reached during a jump is moved to the passed queue without a hit.
            if (fCurrentX > queuefTraps.Peek())
            {
                DelTrap();
            }
        }
        else
        {
            // PingPong(time, 0.4) spends alternate 0.2 s halves above and below 0.2, so the
            // monster bobs between rest and walk height; deltaTime * 10 smooths the move.
            rGroup.y    = Mathf.Lerp(rGroup.y, ((Mathf.PingPong(Time.time, 0.4f)) > 0.2f ? fOriGroupY : fWalkGroupY), Time.deltaTime * 10);
            if (fCurrentX > queuefTraps.Peek() )
            {
                OnHitTrap();
                DelTrap();
                // Both queues are non-empty here, because DelTrap just added a passed trap and
                // AddTrap refilled queuefTraps.
                Debug.LogError("! " + fCurrentX + " " + queuefTraps.Peek() + " " + queuefPassedTraps.Peek());
            }
        }

        // Speed ramps from 280 px/s at START to 400 px/s at the end; with 30 s left the weight is
        // 0.5, giving 340 px/s.
        fSpeed      = Mathf.Lerp(fNewSpeed, fOriSpeed, (fEndTime - Time.time) / fInterval);

        // 배경이 완전히 지나감
        if (rCurrent.x < -rCurrent.width)
        {
            // On wrap, the background restarts one frame's movement left of zero and the second
            // copy is hidden again.
            rCurrent.x          = -fSpeed * Time.deltaTime;
            fCurrentX           = -rCurrent.x / rCurrent.width;
            m_bIsDrawNew        = false;

            if (queuefPassedTraps.Count > 0)
            {
                Debug.LogError("not empty queue " + queuefPassedTraps.Count);
            }
            // Passed positions are measured against the finished pass, so they are dropped on
            // wrap.
            queuefPassedTraps.Clear();

            // 장애물이 최대치에 도달하면 한바퀴 돌렸을때 난이도 증가를 위해 포지션을 낮춘다
            if (queuefTraps.Peek() >= 1.0f)
            {
                // This runs only when even the nearest trap lies in the next pass. Subtracting 1
                // from every position and from fTrapMax rebases them onto the new pass, and
                // rotating exactly Count items keeps their order.
                int     iCount      = queuefTraps.Count;

                fTrapMax--;

                for (int i = 0; i < iCount; i++)
                {
                    queuefTraps.Enqueue(queuefTraps.Dequeue() - 1.0f);
                }
            }
        }
        else
        {
            rCurrent.x          -= fSpeed * Time.deltaTime;
            fCurrentX           = -rCurrent.x / rCurrent.width;

            // 배경이 다 보일 정도
            if (rCurrent.x < fOffset)
            {
                // This works out to rCurrent.x plus the background width, so the copy sits flush
                // against the right edge; with a 1280 screen and a 2560 background, x -1300 gives
                // 1260.
                rNew.x          = rCurrent.x - fOffset + Screen.width;
                m_bIsDrawNew    = true;
            }
        }

        // The trap groups follow the background each frame, so traps scroll with it.
        rTrapGroup.x        = rCurrent.x + fClickOffsetScaled;
        rTrapPassedGroup.x  = rCurrent.x;

        // 지나간 장애물 큐 정리
        if (queuefPassedTraps.Count > 0 && fCurrentX > queuefPassedTraps.Peek() + 0.1f)
        {
            // At most one passed trap is removed per frame, once the scroll is 0.1 widths beyond
            // it.
            queuefPassedTraps.Dequeue();
        }
    }

    public override void OnGUI()
    {
        GUI.BeginGroup(m_rWindow);
        {
            if (null != m_texBG)
            {
                GUI.DrawTexture(rCurrent, m_texBG);
                if (m_bIsDrawNew)
                {
                    GUI.DrawTexture(rNew, m_texBG);
                }

                // Traps are drawn only after the background texture has loaded.
                DrawTrap();
            }
        }
        // The exit button is always drawn, while the monster and the jump button are hidden in
        // END.
        m_btnExit.Draw();

        if (eCurrentState != eState.END)
        {
            if (null != m_texMon)
            {
                GUI.DrawTexture(rGroup, m_texMon);
            }
            m_btn.Draw();
        }

        SetGUIFocus();
        GUI.EndGroup();
    }

    private void DrawTrap()
    {
        Rect    rTmp    = rTrap;

        // 그룹
        {   // 트랩을 몬스터 위치에 이동시킨다
            GUI.BeginGroup(rTrapGroup);
            {
                foreach (float fPos in queuefTraps)
                {
                    rTmp.x    = fPos * rCurrent.width;
                    GUI.DrawTexture(rTmp, m_texTrap);
                }
            }
            GUI.EndGroup();

            // 지나간 트랩
            GUI.BeginGroup(rTrapPassedGroup);
            {
                // The green tint marks passed traps and is reset to white so later GUI draws are
                // not tinted.
                GUI.color = Color.green;
                foreach (float fPos in queuefPassedTraps)
                {
                    rTmp.x = fPos * rCurrent.width;
                    GUI.DrawTexture(rTmp, m_texTrap);
                }
                GUI.color = Color.white;
            }
            GUI.EndGroup();
        }
    }

    private void OnClick(EventArgs e)
    {
        // Clicks during the cooldown are ignored; the cooldown window also serves as the jump that
        // UpdateStart animates and that lets traps pass.
        if (Time.time > fClickColdDownEnd)
        {
            AudioManager.Play(eAudioName.CLICK, true);
            fClickColdDownEnd    = Time.time + fClickColdDownInterval;
        }
        else
        {
            Debug.Log("cold down");
        }
    }

    private void OnExit(EventArgs e)
    {
        GUIManager.EnableGUI(eGUIName.MONSTER_CONTROLLER, null, null, false, false);
    }

    public override void EndUI()
    {
        enabled = false;
    }

    public override void DestroyUI()
    {
        Destroy(m_loader);
        m_loader    = null;
        // DestroyUI expects Init to have built both buttons.
        m_btn.DestroyUtil();
        m_btnExit.DestroyUtil();
        m_texBG     = null;
    }

    //--------------------------------------------

    public class CGameInitData:CInitData
    {
        /// <summary>
        /// Reaches Init through its CInitData parameter; Init casts it back to read the monster's
        /// growth-state texture.
        /// </summary>
        public Monster  mon;

        public CGameInitData(Monster monTmp)
        {
            mon     = monTmp;
        }
    }

    /// <summary>
    /// Fills the list with positions from 0 in random steps of 0.1 to 0.4 while they stay below
    /// 0.7, then appends 2.0.
    /// </summary>
    private void GenerateTrap(List<float> fList)
    {
        fList.Clear();
        // 앞쪽에 장애물이 가까이 있지 않을 수 있는 시간을 주기 위해 0부터 시작
        for (float i = 0.0f; i < 0.7f; i += Random.Range(0.1f, 0.4f))
        {
            fList.Add(i);
        }
        fList.Add(2.0f);
    }

    private void AddTrap()
    {
        // Traps are spaced 0.17 to 0.35 background widths apart.
        fTrapMax    += Random.Range(0.17f, 0.35f);
        queuefTraps.Enqueue(fTrapMax);
    }

    private void OnHitTrap()
    {
        Debug.Log("hit");
        AudioManager.Play(eAudioName.HIT, true);
    }

    private void DelTrap()
    {
        // Adding fClickOffsetScaled / width keeps the trap at the same screen x when it is drawn
        // in the unshifted passed group. AddTrap replaces each removed trap, so the queue length
        // stays constant and UpdateStart's Peek always finds an item.
        queuefPassedTraps.Enqueue(queuefTraps.Dequeue() + (fClickOffsetScaled / rCurrent.width));
        AddTrap();
    }
}
