/*
 * Forwards each trigger entry on this object to the active game controller's HitItem, and does
 * nothing when no controller is set.
 */
using UnityEngine;

public class HitDetector : MonoBehaviour {
	
	void OnTriggerEnter(Collider hit)
	{
		if(null != Main.g_pkGameController)
		{
			Main.g_pkGameController.HitItem(hit.gameObject);
		}
	}
}
