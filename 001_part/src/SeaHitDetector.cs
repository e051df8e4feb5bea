/*
 * Forwards trigger enter and exit events from this object's collider to the current game
 * controller's HitItem and LeaveItem, doing nothing while no controller is set. Awake caches the
 * box collider's size and center.
 */
using UnityEngine;

public class SeaHitDetector : MonoBehaviour
{
	public GamePlayer m_player;
	
	private BoxCollider m_collider;
	
	private Vector3 m_vSize;
	private Vector3 m_vCenter;
	
	void Awake()
	{
		m_collider = collider as BoxCollider;
		if(null != m_collider)
		{
			m_vSize = m_collider.size;
			m_vCenter = m_collider.center;
		}
	}
	
	void OnTriggerEnter(Collider hit)
	{
		if(null != Main.g_pkGameController)
		{
			Main.g_pkGameController.HitItem(hit.gameObject);
		}
	}
	
    void OnTriggerExit(Collider hit)
    {
		if(null != Main.g_pkGameController)
		{
			Main.g_pkGameController.LeaveItem(hit.gameObject);
		}
  
    }
}
