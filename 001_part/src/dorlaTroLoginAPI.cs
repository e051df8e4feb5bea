/*
 * Wraps a Java login class through raw JNI calls from Unity. The constructor resolves the class
 * and its method IDs, builds the Java object from three passed object references and a service
 * number, and starts the login at once. The other instance methods forward to that object, and do
 * nothing or return zero when it was not created. The class handle and the StartLobby method ID
 * are static, shared by all instances and by the static StartLobby, which resolves them again when
 * they are zero. Dispose releases the global references held here.
 */
using System;
using UnityEngine;

public class dorlaTroLoginAPI
{
    private static IntPtr m_pClassID = IntPtr.Zero;
    private static IntPtr m_pFuncStartLobby = IntPtr.Zero;
    private bool m_bBackSpaceDown;
    private static jvalue[] m_arkEmptyArg = new jvalue[0];
    private IntPtr m_pFuncConstructor = IntPtr.Zero;
    private IntPtr m_pFuncStartLogin = IntPtr.Zero;
    private IntPtr m_pFuncGetStateInt = IntPtr.Zero;
    private IntPtr m_pFuncGetAccout = IntPtr.Zero;
    private IntPtr m_pFuncDispose = IntPtr.Zero;
    private IntPtr m_pFuncRemoveEditTextLastChar = IntPtr.Zero;
    private IntPtr m_pILoginModule = IntPtr.Zero;
    private IntPtr m_pIAccount = IntPtr.Zero;
    private jvalue[] m_arkThreeArg = new jvalue[3];
    private jvalue[] m_arkFourArg = new jvalue[4];

    public dorlaTroLoginAPI(IntPtr pINetwork, IntPtr pINetServiceMain, IntPtr pIAccountPersist, int iMainServiceNo)
    {
        AndroidJNI.AttachCurrentThread();
        // The class handle is kept in a static between calls, so it is held as a global
        // reference and FindClass's local one is deleted.
        IntPtr pLocalClassID = AndroidJNI.FindClass("dorlatro/login/unity/LoginAPI");
        m_pClassID = AndroidJNI.NewGlobalRef(pLocalClassID);
        AndroidJNI.DeleteLocalRef(pLocalClassID);
        Debug.LogError("CdorlaTroLoginAPI g");
        m_pFuncConstructor = AndroidJNI.GetMethodID(m_pClassID, "<init>",
                "(Llannezo/api/INetwork;Llannezo/api/INetService;Llannezo/account/IAccountPersist;I)V");
        Debug.LogError("CdorlaTroLoginAPI h");
        m_pFuncStartLogin = AndroidJNI.GetMethodID(m_pClassID, "StartLogin", "()V");
        Debug.LogError("CdorlaTroLoginAPI c");
        m_pFuncGetStateInt = AndroidJNI.GetMethodID(m_pClassID, "GetStateInt", "()I");
        Debug.LogError("CdorlaTroLoginAPI d");
        m_pFuncGetAccout = AndroidJNI.GetMethodID(m_pClassID, "GetAccount", "()Llannezo/account/IAccount;");
        Debug.LogError("CdorlaTroLoginAPI e");
        m_pFuncDispose = AndroidJNI.GetMethodID(m_pClassID, "Dispose", "()V");
        Debug.LogError("CdorlaTroLoginAPI f");
        m_pFuncRemoveEditTextLastChar = AndroidJNI.GetMethodID(m_pClassID, "RemoveEditTextLastChar", "()V");
        m_pFuncStartLobby = AndroidJNI.GetStaticMethodID(m_pClassID, "StartLobby", "()V");
        // The four jvalues follow the constructor signature: three object references in .l, then
        // the int in .i.
        m_arkFourArg[0].l = pINetwork;
        m_arkFourArg[1].l = pINetServiceMain;
        m_arkFourArg[2].l = pIAccountPersist;
        m_arkFourArg[3].i = iMainServiceNo;
        // NewObject returns a local reference, so a global one is made before storing it. A null
        // result leaves m_pILoginModule zero and ends the constructor.
        IntPtr rILoginModule = AndroidJNI.NewObject(m_pClassID, m_pFuncConstructor, m_arkFourArg);
        Debug.LogError("CdorlaTroLoginAPI i");
        if (!rILoginModule.Equals(IntPtr.Zero))
        {
            m_pILoginModule = AndroidJNI.NewGlobalRef(rILoginModule);
            Debug.LogError("CdorlaTroLoginAPI j");
        }
        else
        {
            Debug.LogError("Create ILoginModule failed");
            return;
        }
        Debug.LogError("CdorlaTroLoginAPI k");
        // The state is read once here only for the log, before the login call that follows.
        int stateInt = AndroidJNI.CallIntMethod(m_pILoginModule, m_pFuncGetStateInt, m_arkEmptyArg);
        Debug.LogError("CdorlaTroLoginAPI Test Get State:" + stateInt.ToString());
        AndroidJNI.CallVoidMethod(m_pILoginModule, m_pFuncStartLogin, m_arkEmptyArg);
        Debug.LogError("CdorlaTroLoginAPI l");
    }

    public void StartLogin()
    {
    }

    public int GetStateInt()
    {
        int iRbt = 0;
        if (m_pILoginModule.Equals(IntPtr.Zero))
        {
            return iRbt;
        }
        iRbt = AndroidJNI.CallIntMethod(m_pILoginModule, m_pFuncGetStateInt, m_arkEmptyArg);
        return iRbt;
    }

    public static void StartLobby()
    {
        AndroidJNI.AttachCurrentThread();
        // The class handle and method ID may be zero before any instance exists or after Dispose,
        // so they are looked up again here. AttachCurrentThread lets this be called from a thread
        // not yet known to the JVM.
        if (m_pClassID.Equals(IntPtr.Zero))
        {
            IntPtr pLocalClassID = AndroidJNI.FindClass("dorlatro/login/unity/LoginAPI");
            m_pClassID = AndroidJNI.NewGlobalRef(pLocalClassID);
            AndroidJNI.DeleteLocalRef(pLocalClassID);
        }
        if (m_pFuncStartLobby.Equals(IntPtr.Zero))
        {
            m_pFuncStartLobby = AndroidJNI.GetStaticMethodID(m_pClassID, "StartLobby", "()V");
        }
        AndroidJNI.CallStaticVoidMethod(m_pClassID, m_pFuncStartLobby, m_arkEmptyArg);
    }

    public void UpdateGUI()
    {
        if (m_pILoginModule.Equals(IntPtr.Zero))
        {
            return;
        }
        // GetKeyDown is true only in the frame the key went down, and the flag stops a second call
        // within that frame, so each press removes exactly one character. Any frame without the
        // key-down event clears the flag, so UpdateGUI has to run every frame.
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            if (!m_bBackSpaceDown)
            {
                m_bBackSpaceDown = true;
                Debug.LogError("######################  Get Backspace");
                AndroidJNI.CallVoidMethod(m_pILoginModule, m_pFuncRemoveEditTextLastChar, m_arkEmptyArg);
            }
        }
        else
        {
            m_bBackSpaceDown = false;
        }
    }

    public IntPtr GetIAccount()
    {
        if (m_pILoginModule.Equals(IntPtr.Zero))
        {
            return IntPtr.Zero;
        }
        // The account reference is cached after the first fetch. If Java returns null,
        // NewGlobalRef gives zero and the next call tries again.
        if (!m_pIAccount.Equals(IntPtr.Zero))
        {
            return m_pIAccount;
        }
        IntPtr IAccount = AndroidJNI.CallObjectMethod(m_pILoginModule, m_pFuncGetAccout, m_arkEmptyArg);
        m_pIAccount = AndroidJNI.NewGlobalRef(IAccount);
        return m_pIAccount;
    }

    public void Dispose()
    {
        if (!m_pILoginModule.Equals(IntPtr.Zero))
        {
            // The Java-side Dispose runs before the global reference is deleted, since the call
            // needs that reference.
            AndroidJNI.CallVoidMethod(m_pILoginModule, m_pFuncDispose, m_arkEmptyArg);
            AndroidJNI.DeleteGlobalRef(m_pILoginModule);
            m_pILoginModule = IntPtr.Zero;
        }
        if (!m_pIAccount.Equals(IntPtr.Zero))
        {
            AndroidJNI.DeleteGlobalRef(m_pIAccount);
            m_pIAccount = IntPtr.Zero;
        }
        // m_pClassID is static, so disposing one instance clears it for every instance; StartLobby
        // looks it up again the next time it is called.
        if (!m_pClassID.Equals(IntPtr.Zero))
        {
            AndroidJNI.DeleteGlobalRef(m_pClassID);
            m_pClassID = IntPtr.Zero;
        }
        // Method IDs are not references: they are only forgotten, never deleted.
        if (!m_pFuncRemoveEditTextLastChar.Equals(IntPtr.Zero))
        {
            m_pFuncRemoveEditTextLastChar = IntPtr.Zero;
        }
        if (!m_pFuncConstructor.Equals(IntPtr.Zero))
        {
            m_pFuncConstructor = IntPtr.Zero;
        }
        if (!m_pFuncStartLogin.Equals(IntPtr.Zero))
        {
            m_pFuncStartLogin = IntPtr.Zero;
        }
        if (!m_pFuncGetStateInt.Equals(IntPtr.Zero))
        {
            m_pFuncGetStateInt = IntPtr.Zero;
        }
        if (!m_pFuncGetAccout.Equals(IntPtr.Zero))
        {
            m_pFuncGetAccout = IntPtr.Zero;
        }
        if (!m_pFuncDispose.Equals(IntPtr.Zero))
        {
            m_pFuncDispose = IntPtr.Zero;
        }
        // Clearing the static StartLobby ID makes the static StartLobby resolve it again on its
        // next call.
        if (!m_pFuncStartLobby.Equals(IntPtr.Zero))
        {
            m_pFuncStartLobby = IntPtr.Zero;
        }
    }
}
