/*
 * Drives a simulated opponent by injecting server-style messages locally. SetData records the fake
 * and main players, turns this object into a frozen, gravity-free trigger body, and creates a
 * helper object wired back to this controller. StartGame then feeds speed, command and position
 * messages for the fake player's ID through Main.SetFakeMsg. Trigger hits are forwarded to the
 * active game controller, and Jump reaches the fake player only when it is a RopePlayer.
 */
using UnityEngine;
using System.IO;

public class FakeClientController : MonoBehaviour {

	public int m_iGold;
	
	private short m_sLen;
	private eNetProtocolType m_eType;	
	private MsgBase m_pkMsg;
	private byte[] m_btSource;
	private MsgBase.Long6 m_uiFakeID;
	private MsgBase.Long6 m_uiMainID;
	private float m_fTimeOffset;
	private float m_fTime;
	private BinaryReader m_reader;
	private GamePlayer m_fake;
	private GamePlayer m_main;
	private BoxCollider m_collider;

    public void SetData(GamePlayer fake, GamePlayer main, int iMapID, float fStartTime) {
		m_fTimeOffset = fStartTime;
		m_uiFakeID = fake.ID;
		m_uiMainID = main.ID;
		m_fake = fake;
		m_main = main;

		// A Rigidbody with all motion frozen lets the trigger collider receive OnTriggerEnter
		// events while physics never moves the object.
		Rigidbody rigid = gameObject.AddComponent<Rigidbody>();
		rigid.constraints = RigidbodyConstraints.FreezeAll;
		rigid.useGravity = false;
		
		m_collider = gameObject.AddComponent<BoxCollider>();
		m_collider.isTrigger = true;
		m_collider.center = new Vector3(0f, 1.37f, 0f);
		// The box is 100 units deep along local z, so items anywhere along that depth register as
		// hits.
		m_collider.size = new Vector3(1.31f, 2.02f, 100);

        GameObject goForBarrier = new GameObject("sub");

        RopeFakeClientHitWarning rfhw = goForBarrier.AddComponent<RopeFakeClientHitWarning>();
        rfhw.SetData(this);
    }
	
	public void StartGame () {
        // These message objects are static members of NetProtocol, so each one is filled and sent
        // before the next message is prepared.
        NetProtocol.kG2C_CharSpeed.uiID = m_uiFakeID;
		NetProtocol.kG2C_CharSpeed.btSpeed = 45;
		Main.SetFakeMsg(NetProtocol.kG2C_CharSpeed);
		
		NetProtocol.kG2C_CharCommend.uiID = m_uiFakeID;
		NetProtocol.kG2C_CharCommend.btCmd = 0x02; // jump to rope 1, as RopePlayer.SetCommand reads it
		Main.SetFakeMsg(NetProtocol.kG2C_CharCommend);

		NetProtocol.kG2C_CharPosi.uiID = m_uiFakeID;
		NetProtocol.kG2C_CharPosi.iX = 10;
		NetProtocol.kG2C_CharPosi.btRope = 1;
		Main.SetFakeMsg(NetProtocol.kG2C_CharPosi);
	}
	
	void OnDestroy() {
		if(m_reader != null) {
			m_reader.Close();
		}
	}

    void OnTriggerEnter(Collider hit) {
        if (null != Main.g_pkGameController)
        {
            Main.g_pkGameController.FakeClientHitItem(hit.gameObject);
        }
    }

	public void Jump(int iTargetRope) {
		RopePlayer rp = m_fake as RopePlayer;
		if(null != rp) {
			rp.Jump(iTargetRope);
		}
	}
}
