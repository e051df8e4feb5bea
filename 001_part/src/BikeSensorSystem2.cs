/*
 * Bridges a Unity game to a Java bike-sensor object on Android through raw JNI calls. Awake asks a
 * static Java method whether the service exists, attaches the thread and looks up the method IDs.
 * InitDevice then creates the Java object, holds it as a global reference and starts it, and the
 * getters and setters call methods on that object through the cached IDs. The calls share reusable
 * argument arrays. When the service is absent, the instance methods that would reach Java return
 * early or give a neutral value, so the game can run without a bike; OnDestroy releases the global
 * references.
 */
using UnityEngine;
using System;

public class BikeSensorSystem2 : MonoBehaviour
{
    /// <summary>
    /// The values that GetStatus gives; 2 means connected.
    /// </summary>
    public enum eBikeStatus
    {
        STATUS_UNINITIALIZED = 0,
        STATUS_MISSING_TRACE_PERMISSION = 1,
        STATUS_OK = 2,
        STATUS_AUTH_NOT_PASSED = 3,
    }

    /// <summary>
    /// Button number and pressed flag decoded from the raw int that GetButtonEvent receives.
    /// </summary>
    public class ButtonEvent
    {
        public int BtnNo;
        public bool IsDown;
    }


    /// <summary>
    /// Set only in Awake from CheckService; when false, the instance methods skip JNI and answer as
    /// if a connected bike reported nothing (status 2, zero readings, empty ID, no button).
    /// </summary>
    private bool                    m_bHasService;
    private IntPtr                  m_pBikeAPI2                     = IntPtr.Zero;
    private IntPtr                  m_pClassID                      = IntPtr.Zero;
    private IntPtr                  m_pFuncConstructor              = IntPtr.Zero;
    private IntPtr                  m_pFuncStart                    = IntPtr.Zero;
    private IntPtr                  m_pFuncStop                     = IntPtr.Zero;
    private IntPtr                  m_pFuncGetTurnValue             = IntPtr.Zero;
    private IntPtr                  m_pFuncGetSpeedValue            = IntPtr.Zero;
    private IntPtr                  m_pFuncGetHWMagnetResistValue   = IntPtr.Zero;
    private IntPtr                  m_pFuncGetButtonEvent           = IntPtr.Zero;
    private IntPtr                  m_pFuncGetBikeID                = IntPtr.Zero;
    private IntPtr                  m_pFuncSetMagnetResist          = IntPtr.Zero;
    private IntPtr                  m_pFuncGetStatus                = IntPtr.Zero;
    private IntPtr                  m_pFuncClearAllButtonEvent      = IntPtr.Zero;
    private IntPtr                  m_pFuncGetIAccountPersist       = IntPtr.Zero;
    private IntPtr                  m_pIAccountPersist              = IntPtr.Zero;
    private IntPtr                  m_pFuncSWControlMagnetResist    = IntPtr.Zero;

    /// <summary>
    /// Global reference to the Java object created in InitDevice; zero before the first InitDevice
    /// and after OnDestroy. Every call that reads or drives the bike is made on it, so InitDevice
    /// must run before them.
    /// </summary>
    private IntPtr                  m_pBikeAPI                      = IntPtr.Zero;
    /// <summary>
    /// Single-slot argument buffer shared by all one-argument calls; each caller writes the field
    /// matching the Java parameter (l for a string, z for a bool, i for an int) just before its
    /// call, so nothing left from an earlier call is relied on.
    /// </summary>
    private jvalue[]                m_arkOneArg                     = new jvalue[1];
    /// <summary>
    /// Static so that the static CheckService can use it too; passed wherever the Java method takes
    /// no arguments.
    /// </summary>
    private static jvalue[]         m_arkEmptyArg = new jvalue[0];

    /// <summary>
    /// Looks up the Java class and its static no-argument boolean method (descriptor "()Z") and
    /// returns its answer. Being static, it can run before any instance exists; BikeServiceChecker
    /// uses it to decide whether the service is present.
    /// </summary>
    public static bool CheckService()
    {
        IntPtr pClassID = AndroidJNI.FindClass("dorlatro/bike/unity/BikeAPI");
        IntPtr pMethodID_CheckService = AndroidJNI.GetStaticMethodID(pClassID, "CheckService", "()Z");

        if (AndroidJNI.CallStaticBooleanMethod(pClassID, pMethodID_CheckService, m_arkEmptyArg) == false)
            return false;

        return true;
    }

    private void Awake()
    {
        // Must be set before FindFunction runs, since FindFunction returns at once when it is
        // false.
        m_bHasService = CheckService();

        Debug.LogError("BikeSensorSystem Awake()");
        AndroidJNI.AttachCurrentThread();
        FindFunction();
    }

    /// <summary>
    /// Resolves method IDs by name and JNI type descriptor, e.g. "()I" for no arguments returning
    /// int and "(Ljava/lang/String;)V" for one string argument returning nothing; a descriptor that
    /// does not match the Java declaration means the method is not found. InitDevice runs this
    /// again before creating the object.
    /// </summary>
    public void FindFunction()
    {
        if (m_bHasService == false)
            return;

        m_pClassID = AndroidJNI.FindClass("dorlatro/bike/unity/BikeAPI");
        m_pFuncConstructor                  = AndroidJNI.GetMethodID(m_pClassID, "<init>", "()V");
        m_pFuncStart                        = AndroidJNI.GetMethodID(m_pClassID, "Start", "(Ljava/lang/String;)V");
        m_pFuncStop                         = AndroidJNI.GetMethodID(m_pClassID, "Stop", "()V");
        m_pFuncGetTurnValue                 = AndroidJNI.GetMethodID(m_pClassID, "GetTurnValue", "()I");
        m_pFuncGetSpeedValue                = AndroidJNI.GetMethodID(m_pClassID, "GetSpeedValue", "()I");
        m_pFuncGetHWMagnetResistValue       = AndroidJNI.GetMethodID(m_pClassID, "GetHWMagnetResist", "()I");
        m_pFuncGetButtonEvent               = AndroidJNI.GetMethodID(m_pClassID, "GetButtonEvent", "()I");
        m_pFuncGetBikeID                    = AndroidJNI.GetMethodID(m_pClassID, "GetBikeID", "()Ljava/lang/String;");
        m_pFuncSetMagnetResist              = AndroidJNI.GetMethodID(m_pClassID, "SetMagnetResist", "(I)V");
        m_pFuncGetStatus                    = AndroidJNI.GetMethodID(m_pClassID, "GetStatus", "()I");
        m_pFuncClearAllButtonEvent          = AndroidJNI.GetMethodID(m_pClassID, "ClearAllButtonEvent", "()V");
        m_pFuncGetIAccountPersist           = AndroidJNI.GetMethodID(m_pClassID, "GetIAccountPersist", "()Lmolonetwork/account/IAccountPersist;");
        m_pFuncSWControlMagnetResist        = AndroidJNI.GetMethodID(m_pClassID, "SWControlMagnetResist", "(Z)V");
    }

    public void InitDevice(string szCompanyName)
    {
        if (m_bHasService == false)
            return;

        Debug.LogError("Start BikeSensor System: InitDevice");
        Debug.LogError("Start BikeSensor System: cancel Previous BikeAPI subscription first");
        // On the first call there is no object yet to stop.
        if (m_pBikeAPI.Equals(IntPtr.Zero) == false)
            StopAll();
        Debug.LogError("BikeAPI subscription cancelled, Ready to remove BikeAPI object");

        // Dropping the old global reference before making a new one keeps repeated InitDevice
        // calls from holding earlier Java objects alive.
        if (m_pBikeAPI.Equals(IntPtr.Zero) == false)
        {
            AndroidJNI.DeleteGlobalRef(m_pBikeAPI);
            m_pBikeAPI = IntPtr.Zero;
        }

        Debug.LogError("BikeAPI object removed");
        // The cached account object came from the old Java object, so it is released; the next
        // GetIAccountPersist fetches it from the new one.
        if (m_pIAccountPersist.Equals(IntPtr.Zero) == false)
        {
            AndroidJNI.DeleteGlobalRef(m_pIAccountPersist);
            m_pIAccountPersist = IntPtr.Zero;
        }

        // The lookups run again, overwriting the IDs from Awake, including m_pClassID that
        // NewObject uses below.
        FindFunction();
        
        Debug.LogError("New BikeAPI");
        IntPtr pLocalBikeAPI = AndroidJNI.NewObject(m_pClassID, m_pFuncConstructor, m_arkEmptyArg);
        Debug.LogError("BikeAPI to Global Reference");
        // NewObject returns a local reference that dies when the JNI frame ends. A global
        // reference keeps the object alive across frames until OnDestroy or the next InitDevice;
        // the local one is deleted.
        m_pBikeAPI = AndroidJNI.NewGlobalRef(pLocalBikeAPI);
        AndroidJNI.DeleteLocalRef(pLocalBikeAPI);
        Debug.LogError("BikeAPI Created");

        // The name becomes a Java string passed in the object slot of the shared buffer; its local
        // reference is deleted only after Start has returned.
        IntPtr pStr = AndroidJNI.NewStringUTF(szCompanyName);
        m_arkOneArg[0].l = pStr;
        AndroidJNI.CallVoidMethod(m_pBikeAPI, m_pFuncStart, m_arkOneArg);
        Debug.LogError("call BikeAPI::Start()");

        AndroidJNI.DeleteLocalRef(pStr);
        Debug.LogError("BikeSensorSystem2::InitDevice() Done");
    }

    /// <summary>
    /// Passes the flag in the buffer's boolean slot to the Java method with descriptor "(Z)V".
    /// </summary>
    public void SWControlMagnetResist(bool bEnable)
    {
        if (m_bHasService == false)
            return;

        m_arkOneArg[0].z = bEnable;
        AndroidJNI.CallVoidMethod(m_pBikeAPI, m_pFuncSWControlMagnetResist, m_arkOneArg);
    }

    /// <summary>
    /// InitDevice also calls this before it releases a previous Java object.
    /// </summary>
    public void StopAll()
    {
        if (m_bHasService == false)
            return;

        AndroidJNI.CallVoidMethod(m_pBikeAPI, m_pFuncStop, m_arkEmptyArg);
    }

    /// <summary>
    /// Compares the raw status with 2, the STATUS_OK value of eBikeStatus; without the service it
    /// answers true so the game treats the bike as connected.
    /// </summary>
    public bool IsInConnectedState()
    {
        if (m_bHasService == false)
            return true;

        int iValue = AndroidJNI.CallIntMethod(m_pBikeAPI, m_pFuncGetStatus, m_arkEmptyArg);
        if (iValue == 2)  // =2是STATE_CONNECTED
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Returns the Java status unchanged, so values outside eBikeStatus pass through as they are;
    /// without the service it reports 2.
    /// </summary>
    public int GetStatus()
    {
        int iValue = 0;

        if (m_bHasService == false)
            return 2;

        iValue = AndroidJNI.CallIntMethod(m_pBikeAPI, m_pFuncGetStatus, m_arkEmptyArg);
        return iValue;
    }

    /// <summary>
    /// A raw int fetched from the Java object on every call, with no scaling or caching; 0 without
    /// the service.
    /// </summary>
    public int GetTurnValue()
    {
        int iValue = 0;

        if (m_bHasService == false)
            return 0;

        iValue = AndroidJNI.CallIntMethod(m_pBikeAPI, m_pFuncGetTurnValue, m_arkEmptyArg);

        return iValue;
    }

    /// <summary>
    /// Same pattern as GetTurnValue: raw Java int on each call, 0 without the service.
    /// </summary>
    public int GetSpeedValue()
    {
        int iValue = 0;

        if (m_bHasService == false)
            return 0;

        iValue = AndroidJNI.CallIntMethod(m_pBikeAPI, m_pFuncGetSpeedValue, m_arkEmptyArg);
        return iValue;
    }

    /// <summary>
    /// Same pattern as GetTurnValue, through the method looked up as GetHWMagnetResist.
    /// </summary>
    public int GetHWMagnetResistValue()
    {
        int iValue = 0;

        if (m_bHasService == false)
            return 0;

        iValue = AndroidJNI.CallIntMethod(m_pBikeAPI, m_pFuncGetHWMagnetResistValue, m_arkEmptyArg);
        return iValue;
    }

    /// <summary>
    /// CallStringMethod turns the returned Java string into a C# string; without the service the ID
    /// is empty.
    /// </summary>
    public string GetBikeID()
    {
        string szValue = string.Empty;

        if (m_bHasService == false)
            return string.Empty;

        szValue = AndroidJNI.CallStringMethod(m_pBikeAPI, m_pFuncGetBikeID, m_arkEmptyArg);

        return szValue;
    }

    // 如果沒有Event, 就什麼也不做. 但如果有就讀取一個出來
    public ButtonEvent GetButtonEvent()
    {
        ButtonEvent kButtonEvent = null;
        int iValue = 0;
        if (m_bHasService == false)
            return null;

        // Each call takes at most one event, so a caller wanting every pending event keeps calling
        // until it gets null.
        iValue = AndroidJNI.CallIntMethod(m_pBikeAPI, m_pFuncGetButtonEvent, m_arkEmptyArg);
        if (iValue == 0)    // No button
            return null;

        Debug.LogError("BikeSensorSystem2::GetButtonEvent: " + iValue.ToString());
        kButtonEvent = new ButtonEvent();
        // The bits above the low byte carry the button number and bit 0 the pressed state: a raw
        // 0x301 (769) gives BtnNo 3 and IsDown true, while 0x300 (768) gives BtnNo 3 and IsDown
        // false; bits 1 to 7 are not read.
        kButtonEvent.BtnNo = iValue >> 8;
        kButtonEvent.IsDown = ((iValue & 1) == 1) ? true : false;

        return kButtonEvent;
    }

    // 某些情況底層API可能會送了很多個Button上來，但程式不需要或來不及處理
    // 應該在不需要時或指導頁之類的地方呼叫本function
    public void ClearAllButtonEvent()
    {
        if (m_bHasService == false)
            return;

        AndroidJNI.CallVoidMethod(m_pBikeAPI, m_pFuncClearAllButtonEvent, m_arkEmptyArg);
    }

    /// <summary>
    /// Releases the global references held by this component; without the service none were
    /// created.
    /// </summary>
    private void OnDestroy()
    {
        if (m_bHasService == false)
            return;

        Debug.LogError("BikeSensorSystem2 Ondestroy()");
        if (m_pBikeAPI.Equals(IntPtr.Zero) == false)
        {
            AndroidJNI.DeleteGlobalRef(m_pBikeAPI);
            m_pBikeAPI = IntPtr.Zero;
        }

        if (m_pIAccountPersist.Equals(IntPtr.Zero) == false)
        {
            AndroidJNI.DeleteGlobalRef(m_pIAccountPersist);
            m_pIAccountPersist = IntPtr.Zero;
        }

        if (m_pClassID.Equals(IntPtr.Zero) == false)
        {
            AndroidJNI.DeleteLocalRef(m_pClassID);
            m_pClassID = IntPtr.Zero;
        }
        // Method IDs are not references: they are only forgotten, never deleted.
        if (m_pFuncConstructor.Equals(IntPtr.Zero) == false)
        {
            m_pFuncConstructor = IntPtr.Zero;
        }
        if (m_pFuncStart.Equals(IntPtr.Zero) == false)
        {
            m_pFuncStart = IntPtr.Zero;
        }
        if (m_pFuncStop.Equals(IntPtr.Zero) == false)
        {
            m_pFuncStop = IntPtr.Zero;
        }
        if (m_pFuncGetTurnValue.Equals(IntPtr.Zero) == false)
        {
            m_pFuncGetTurnValue = IntPtr.Zero;
        }
        if (m_pFuncGetSpeedValue.Equals(IntPtr.Zero) == false)
        {
            m_pFuncGetSpeedValue = IntPtr.Zero;
        }
        if (m_pFuncGetHWMagnetResistValue.Equals(IntPtr.Zero) == false)
        {
            m_pFuncGetHWMagnetResistValue = IntPtr.Zero;
        }
        if (m_pFuncGetButtonEvent.Equals(IntPtr.Zero) == false)
        {
            m_pFuncGetButtonEvent = IntPtr.Zero;
        }
        if (m_pFuncGetBikeID.Equals(IntPtr.Zero) == false)
        {
            m_pFuncGetBikeID = IntPtr.Zero;
        }
        if (m_pFuncSetMagnetResist.Equals(IntPtr.Zero) == false)
        {
            m_pFuncSetMagnetResist = IntPtr.Zero;
        }
        if (m_pFuncGetStatus.Equals(IntPtr.Zero) == false)
        {
            m_pFuncGetStatus = IntPtr.Zero;
        }

        if (m_pFuncSWControlMagnetResist.Equals(IntPtr.Zero) == false)
        {
            m_pFuncSWControlMagnetResist = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Sends the value in the buffer's int slot to the Java method with descriptor "(I)V"; no range
    /// check is made here.
    /// </summary>
    public void SetMagnetResist(int iValue)
    {
        if (m_bHasService == false)
            return;

        m_arkOneArg[0].i = iValue;
        AndroidJNI.CallVoidMethod(m_pBikeAPI, m_pFuncSetMagnetResist, m_arkOneArg);
    }

    public int GetHWMagnetResist()
    {
        return 0;
    }

    /// <summary>
    /// Fetches the account object once and caches it; later calls return the cache. Returns zero
    /// without the service, before InitDevice, or when Java returns null, in which case the next
    /// call asks again. The pointer stays owned by this component and is deleted by InitDevice and
    /// OnDestroy, so callers must not delete it or keep it past those calls.
    /// </summary>
    public IntPtr GetIAccountPersist()
    {
        if (m_bHasService == false)
            return IntPtr.Zero;

        Debug.Log("GetIAccountPersist a");
        if (m_pBikeAPI.Equals(IntPtr.Zero))
            return IntPtr.Zero;

        Debug.Log("GetIAccountPersist b");
        if (m_pIAccountPersist.Equals(IntPtr.Zero) == false)
            return m_pIAccountPersist;

        Debug.Log("GetIAccountPersist c");

        IntPtr pObj = AndroidJNI.CallObjectMethod(m_pBikeAPI, m_pFuncGetIAccountPersist, m_arkEmptyArg);
        if (pObj.Equals(IntPtr.Zero) == false)
        {
            Debug.Log("GetIAccountPersist non-zero");
            // Promoted to a global reference so it outlives the current JNI frame; the local
            // reference is then freed.
            m_pIAccountPersist = AndroidJNI.NewGlobalRef(pObj);
            AndroidJNI.DeleteLocalRef(pObj);
        }
        else
        {
            Debug.Log("GetIAccountPersist zero");
        }
        return m_pIAccountPersist;
    }
}
