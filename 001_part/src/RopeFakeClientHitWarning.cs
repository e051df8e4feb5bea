/*
 * Decides when and where a computer-controlled runner should jump. It sits on the runner's
 * controller as a frozen box collider and reacts to what the box overlaps. SetData must run first:
 * it parents the object, adds the Rigidbody and BoxCollider, and creates the candidate rope list
 * and the per-rope score array. The collision and trigger callbacks remove blocked ropes from the
 * candidates, adjust rope scores and arm a decision 0.1 seconds ahead. Update waits for that
 * moment, then picks a rope, calls the controller's Jump, and refills the candidates with all
 * three ropes.
 */
#region 命名空间
using UnityEngine;
using System.Collections.Generic;
#endregion

public class RopeFakeClientHitWarning : MonoBehaviour {
    #region 变量

    /// <summary>
    /// Set by any hit callback once the fTime gate has passed; Update consumes it and clears it
    /// after each decision.
    /// </summary>
    private bool m_bIsReadyJump;
    private Transform trans = null;                    //本物体trans
    private FakeClientController m_controller;
    /// <summary>
    /// Shared time gate. Hit callbacks arm only after Time.time passes it and then push it 0.1 s
    /// ahead, so Update waits that long. After a jump Update pushes it 0.2 s ahead, which also
    /// delays rearming.
    /// </summary>
    private float fTime;
    public int[] m_ariPrefer;
    /// <summary>
    /// Ropes still open as jump targets in the current decision window. It starts as 0, 1, 2 and is
    /// refilled after each decision.
    /// </summary>
    private List<int> iList;
    #endregion

    #region 特殊函数
    /// <summary>
    /// 设置初始值
    /// </summary>
    /// <param name="controller">停靠对象</param>
    public void SetData(FakeClientController controller) {
        m_controller = controller;

        trans = transform;
        // Parenting makes the box travel with the controller, and the zero local position centres
        // it there.
        trans.parent = m_controller.transform;

        trans.localPosition = Vector3.zero;

        // Freezing every constraint and turning off gravity stop physics from moving the body,
        // while the body still takes part in collisions.
        Rigidbody rigi = gameObject.AddComponent<Rigidbody>();
        rigi.constraints = RigidbodyConstraints.FreezeAll;
        rigi.useGravity = false;

        BoxCollider collider = gameObject.AddComponent<BoxCollider>();
        // The box spans about y 9.97 to 13.59 and x -15.85 to 15.85 in local units. With a depth
        // of 100, the rows ahead of the runner fall inside it.
        collider.center = new Vector3(0f, 11.78f, 0f);
        collider.size = new Vector3(31.69f, 3.61f, 100f);


        iList = new List<int>();
        iList.Add(0);
        iList.Add(1);
        iList.Add(2);
        // Per-rope score: -1 means blocked by a barrier or gate trigger, positive counts eatable
        // and trigger-layer triggers currently overlapping that rope.
        m_ariPrefer = new int[3];
    }

    void OnCollisionStay(Collision collision) {
        foreach (ContactPoint pt in collision.contacts) {
            GameObject goOther = pt.otherCollider.gameObject;
            // Objects with these name prefixes, and objects on the barrier layer, rule out the
            // rope at their x for this window. The Contains check means a rope is removed only
            // once.
            if (goOther.name.StartsWith("Apple_Pig_002") || goOther.name.StartsWith("Grow")) {
                Debug.DrawLine(trans.position - Vector3.up * 4f, pt.point);
                // This branch takes the rope from the contact point's x, while the barrier branch
                // uses the other object's position.
                int iRope = RopeController.GetXRopeIndex(pt.point.x);
                if (iList.Contains(iRope)) {
                    iList.Remove(iRope);
                    if (!m_bIsReadyJump) {
                        if (Time.time > fTime) {
                            m_bIsReadyJump = true;
                            fTime = Time.time + 0.1f;
                        }
                    }
                }
            } else if (goOther.layer == RopeController.m_iBarrierLayer) {
                Debug.DrawLine(trans.position - Vector3.up * 4f, goOther.transform.position);
                int iRope = RopeController.GetXRopeIndex(goOther.transform.position.x);
                if (iList.Contains(iRope)) {
                    iList.Remove(iRope);
                    if (!m_bIsReadyJump) {
                        if (Time.time > fTime) {
                            m_bIsReadyJump = true;
                            fTime = Time.time + 0.1f;
                        }
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider hit) {
        // A trigger whose x maps to no rope (a negative index) is ignored entirely.
        int iRope = RopeController.GetXRopeIndex(hit.transform.position.x);

        if (iRope >= 0) {
            switch (hit.gameObject.layer) {
                case RopeController.m_iBarrierLayer:
                case RopeController.m_iGateLayer:
                    // -1 marks the rope as blocked. The pickup branch only counts up from zero or
                    // more, so pickups cannot lift a block; only OnTriggerExit resets it.
                    m_ariPrefer[iRope] = -1;
                    if (!m_bIsReadyJump) {
                        if (Time.time > fTime) {
                            m_bIsReadyJump = true;
                            fTime = Time.time + 0.1f;
                        }
                    }
                    break;
                case RopeController.m_iEatableLayer:
                case RopeController.m_iTriggerLayer:
                    // Each eatable or trigger-layer object entering over a free rope adds one. For
                    // example, two apples over rope 2 give a score of 2.
                    if (m_ariPrefer[iRope] >= 0) {
                        m_ariPrefer[iRope]++;

                    }
                    if (!m_bIsReadyJump) {
                        if (Time.time > fTime) {
                            m_bIsReadyJump = true;
                            fTime = Time.time + 0.1f;
                        }
                    }
                    break;
            }
        }
    }
    void OnTriggerExit(Collider hit) {
        int iRope = RopeController.GetXRopeIndex(hit.transform.position.x);
        if (iRope < 0) {
            return;
        }
        switch (hit.gameObject.layer) {
            case RopeController.m_iBarrierLayer:
            case RopeController.m_iGateLayer:
                // Leaving a barrier or gate resets the rope to 0, and this drops any pickup count
                // gathered while it was blocked.
                m_ariPrefer[iRope] = 0;
                break;
            case RopeController.m_iEatableLayer:
            case RopeController.m_iTriggerLayer:
                // The count only drops while positive, so a blocked -1 stays and counts never go
                // below zero.
                if (m_ariPrefer[iRope] > 0) {
                    m_ariPrefer[iRope]--;
                }
                break;
        }
    }

	void Update () {
        // The box is pinned to world x 0 every frame, so it stays centred whichever rope the
        // controller is on; y and z still follow the parent.
        trans.position = new Vector3(0, trans.position.y, trans.position.z);

        if (m_bIsReadyJump) {
            if (Time.time > fTime) {
                int iRopeIndex = RopeController.GetXRopeIndex(trans.parent.position.x);
                if (iList.Count > 0) {
                    // The runner stays put when its own rope has a positive score and is still a
                    // candidate.
                    if (!(m_ariPrefer[iRopeIndex] > 0 && iList.Contains(iRopeIndex))) {
                        bool bIsFind = false;
                        // The first open rope with a positive score, in index order, wins. For
                        // example, scores {-1, 2, 1} with all ropes open: rope 0 is dropped as
                        // blocked, then Jump(1) is called. A negative rope is removed only while
                        // another candidate remains, so the list cannot empty here.
                        for (int i = 0; i < m_ariPrefer.Length; i++) {
                            if (m_ariPrefer[i] > 0 && iList.Contains(i)) {
                                m_controller.Jump(i);
                                fTime = Time.time + 0.2f;
                                bIsFind = true;
                                break;
                            } else if (m_ariPrefer[i] < 0 && iList.Contains(i) && iList.Count > 1) {
                                iList.Remove(i);
                            }
                        }
                        // When no rope scores, the runner jumps to a random remaining candidate,
                        // but only if its current rope was ruled out. Random.Range excludes its
                        // upper bound, so the index stays valid.
                        if (!bIsFind) {
                            if (!iList.Contains(iRopeIndex)) {
                                fTime = Time.time + 0.2f;
                                m_controller.Jump(iList[Random.Range(0, iList.Count)]);
                            }
                        }
                    }
                }
                // Whatever the outcome, the window closes and every rope becomes a candidate
                // again.
                m_bIsReadyJump = false;
                iList.Clear();
                iList.Add(0);
                iList.Add(1);
                iList.Add(2);
            }
        }
    }
    #endregion
}
