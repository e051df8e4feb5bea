/*
 * Hands back a trigger's ID while removing or hiding it, and can show it again.
 */
using UnityEngine;

public class TriggerDestroyer : MonoBehaviour
{
    public int m_iID;

    public int Active()
    {
        int iID = m_iID;
        // The ID is read first, and Destroy only takes effect at the end of the frame.
        Destroy(gameObject);

        return iID;
    }

    public int ActiveAndDisableTrigger()
    {
        int iID = m_iID;

        gameObject.SetActive(false);

        return iID;
    }

    public void ReactiveTrigger()
    {
        gameObject.SetActive(true);
    }

    public int ActiveAndDisable()
    {
        int iID = m_iID;

        gameObject.SetActive(false);

        return iID;
    }

    public void SetData(int iID, int iLayer)
    {
        m_iID = iID;
        gameObject.layer = iLayer;
    }
}
