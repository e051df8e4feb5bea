/*
 * Keeps a set of dispatcher addresses keyed by their "ip:port" string. The set is seeded with ten
 * fixed entries and then changed by add and remove messages parsed from ByteArray data. Callers
 * take either one random address or a shuffled list of at most ten.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CDispatcherManager
{
    private Hashtable m_colDispatcher = new Hashtable();

    public CDispatcherManager()
    {
        CDispatcherAddr a1 = new CDispatcherAddr("203.0.113.1", 9580);
        m_colDispatcher.Add(a1._sKey, a1);
        CDispatcherAddr a2 = new CDispatcherAddr("203.0.113.2", 9580);
        m_colDispatcher.Add(a2._sKey, a2);
        CDispatcherAddr a3 = new CDispatcherAddr("203.0.113.3", 9580);
        m_colDispatcher.Add(a3._sKey, a3);
        CDispatcherAddr a4 = new CDispatcherAddr("203.0.113.4", 9580);
        m_colDispatcher.Add(a4._sKey, a4);
        CDispatcherAddr a5 = new CDispatcherAddr("203.0.113.5", 9580);
        m_colDispatcher.Add(a5._sKey, a5);
        CDispatcherAddr a6 = new CDispatcherAddr("203.0.113.6", 9580);
        m_colDispatcher.Add(a6._sKey, a6);
        CDispatcherAddr a7 = new CDispatcherAddr("203.0.113.7", 9580);
        m_colDispatcher.Add(a7._sKey, a7);
        CDispatcherAddr a8 = new CDispatcherAddr("203.0.113.8", 9580);
        m_colDispatcher.Add(a8._sKey, a8);
        CDispatcherAddr a9 = new CDispatcherAddr("203.0.113.9", 9580);
        m_colDispatcher.Add(a9._sKey, a9);
        CDispatcherAddr a10 = new CDispatcherAddr("203.0.113.10", 9580);
        m_colDispatcher.Add(a10._sKey, a10);
    }

    public void clear()
    {
        m_colDispatcher.Clear();
    }

    public void addDispatcher(ByteArray bt)
    {
        CDispatcherAddr oAddr = new CDispatcherAddr(bt);
        // Hashtable.Add throws on an existing key, so a dispatcher that is already present is
        // ignored instead.
        if (!m_colDispatcher.Contains(oAddr._sKey))
        {
            m_colDispatcher.Add(oAddr._sKey, oAddr);
        }
    }

    public void removeDispatcher(ByteArray bt)
    {
        // The bytes are parsed into a full address only to rebuild its key; removing an unknown
        // key does nothing.
        CDispatcherAddr oAddr = new CDispatcherAddr(bt);
        m_colDispatcher.Remove(oAddr._sKey);
    }

    public CDispatcherAddr getDispatcher_Ran()
    {
        if (m_colDispatcher.Count <= 0)
        {
            return null;
        }
        CDispatcherAddr rtnAddr = null;
        // Scales the random double to 0..99,999,999, floors it and takes it modulo Count. For
        // example, 0.123456789 gives 12,345,678, which with ten entries is index 8, the ninth
        // entry in enumeration order.
        int iIndex = (int)(Math.Floor(new Random().NextDouble() * 10000000 * 10) % m_colDispatcher.Count);
        int i = 0;
        foreach (DictionaryEntry d in m_colDispatcher)
        {
            if (i == iIndex)
            {
                rtnAddr = (CDispatcherAddr)d.Value;
                break;
            }
            i++;
        }
        return rtnAddr;
    }

    public List<CDispatcherAddr> getRanDispatchers()
    {
        List<CDispatcherAddr> remaining = new List<CDispatcherAddr>();
        foreach (DictionaryEntry d in m_colDispatcher)
        {
            remaining.Add((CDispatcherAddr)d.Value);
        }

        List<CDispatcherAddr> shuffled = new List<CDispatcherAddr>();
        int iIndex = 0;
        while (remaining.Count > 0)
        {
            // Each pass picks and removes one random remaining entry. Once ten are taken the rest
            // are dropped, which ends the loop, so the list holds at most ten and is empty when
            // the table is empty.
            iIndex = (int)(Math.Floor(new Random().NextDouble() * 10000000 * 10) % remaining.Count);
            shuffled.Add(remaining[iIndex]);
            remaining.RemoveAt(iIndex);
            if (shuffled.Count >= 10)
            {
                remaining.Clear();
            }
        }
        return shuffled;
    }
}
