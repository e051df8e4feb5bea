// Stand-in for the platform sign-in's Java API (dorlatro/login/unity/LoginAPI). After StartLogin it waits
// (state 1) for text typed into its box: a name signs that rider in (state 2) and hands the rider's key
// to the game's main service; an empty name fails (state 3); a lost connection is state 4.
using System;
using UnityEngine;

namespace dorlatro.login.unity
{
    public class LoginAPI
    {
        /// <summary>The sign-in waiting for its box to be filled, if any.</summary>
        public static LoginAPI Waiting { get; private set; }

        readonly AndroidJavaProxy m_network;
        readonly AndroidJavaProxy m_mainService;
        int m_iState;
        string m_szBox = string.Empty;

        public LoginAPI(object network, object mainService, object accountPersist, int mainServiceNo)
        {
            m_network = network as AndroidJavaProxy;
            m_mainService = mainService as AndroidJavaProxy;
        }

        public static void StartLobby() { Console.WriteLine("[sign-in] start lobby"); }

        public void StartLogin()
        {
            m_iState = 1;
            Waiting = this;
            Console.WriteLine("[sign-in] waiting for a name");
        }

        public int GetStateInt()
        {
            if (m_iState == 1 && m_network != null && !(bool)m_network.Invoke("isConnected", new object[0])) return 4;
            return m_iState;
        }

        /// <summary>Types a name into the box and submits it; false when no sign-in waits.</summary>
        public static bool TypeText(string name)
        {
            LoginAPI api = Waiting;
            if (api == null) return false;
            Waiting = null;
            api.m_szBox = name.Trim();
            if (api.m_szBox.Length == 0)
            {
                api.m_iState = 3;
                return true;
            }
            if (api.m_mainService != null) api.m_mainService.Invoke("SetAuthKey", new object[] { api.m_szBox });
            api.m_iState = 2;
            return true;
        }

        public object GetAccount() { return m_iState == 2 ? m_szBox : null; }

        public void RemoveEditTextLastChar()
        {
            if (m_szBox.Length > 0) m_szBox = m_szBox.Substring(0, m_szBox.Length - 1);
        }

        public void Dispose()
        {
            if (Waiting == this) Waiting = null;
        }
    }
}
