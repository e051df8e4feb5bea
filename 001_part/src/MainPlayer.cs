/*
 * Keeps one monster per room in a fixed-size array, with a cursor over it. SetMonster fills a slot
 * from the shared MonsterManager table, and GetCurrentMonster reads the slot under the cursor.
 * NextMonster and LastMonster move the cursor with wrap-around; wrapping forward also refills the
 * first three rooms.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainPlayer
{
    private List<int> m_listMonsterID;
    private Monster[] m_arMonster;

    private int m_iCurrentIndex;

    public MainPlayer(int iRoomCount)
    {
        m_arMonster = new Monster[iRoomCount];

        m_iCurrentIndex = 0;
    }

    public void SetMonster(int iRoomIndex, int iID, int iCountLeft)
    {
        if (iRoomIndex >= m_arMonster.Length)
        {
            Debug.LogError("[SetMonster] room index out of range. index:" + iRoomIndex + " len" + m_arMonster.Length);
            return;
        }

        // A taken slot is cleared first, so if the new ID has no data the room ends up empty
        // rather than keeping the old monster.
        if (null != m_arMonster[iRoomIndex])
        {
            Debug.LogError("[SetMonster] duplicated mon in room " + iRoomIndex + " ori:" + m_arMonster[iRoomIndex].ID + " new:" + iID);
            m_arMonster[iRoomIndex] = null;
        }

        MonsterData data = MonsterManager.GetMonsterData(iID);
        if (null != data)
        {
            // A count of zero or less makes Monster start from the data's full total.
            m_arMonster[iRoomIndex] = new Monster(iID, data, iCountLeft);
        }
        else
        {
            Debug.LogError("[SetMonster] null data " + iID);
        }
    }

    public Monster GetCurrentMonster()
    {
        if (null != m_arMonster && m_arMonster.Length > m_iCurrentIndex)
        {
            return m_arMonster[m_iCurrentIndex];
        }

        return null;
    }

    public void NextMonster()
    {
        if (null == m_arMonster)
        {
            Debug.Log("[MainPlayer] null m_arMonster");
            return;
        }

        m_iCurrentIndex++;

        if (m_iCurrentIndex >= m_arMonster.Length)
        {
            // Wrapping forward restocks rooms 0 to 2 with IDs 1 to 3 at full count; with fewer
            // than three rooms, the extra calls only log an error.
            SetMonster(0, 1, -1);
            SetMonster(1, 2, -1);
            SetMonster(2, 3, -1);

            m_iCurrentIndex = 0;
        }

        Debug.Log("[MainPlayer] NextMonster " + m_iCurrentIndex);
    }

    public void LastMonster()
    {
        if (null == m_arMonster)
        {
            Debug.Log("[MainPlayer] null m_arMonster");
            return;
        }

        if (0 == m_iCurrentIndex)
        {
            m_iCurrentIndex = Mathf.Max(0, m_arMonster.Length - 1);
        }
        else
        {
            m_iCurrentIndex--;
        }

        Debug.Log("[MainPlayer] LastMonster " + m_iCurrentIndex);
    }
}
