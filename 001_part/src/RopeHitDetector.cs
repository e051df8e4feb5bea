/*
 * Passes every trigger enter and exit on this object to the global game controller's HitItem and
 * LeaveItem, doing nothing while that controller is null.
 */
#region 命名空间
using UnityEngine;
#endregion

public class RopeHitDetector : MonoBehaviour {

    #region 特殊函数

    void OnTriggerEnter(Collider hit) {
        if (null != Main.g_pkGameController) {
            Main.g_pkGameController.HitItem(hit.gameObject);
        }
    }
    void OnTriggerExit(Collider hit) {
        if (null != Main.g_pkGameController) {
            Main.g_pkGameController.LeaveItem(hit.gameObject);
        }
    }

    #endregion
}
