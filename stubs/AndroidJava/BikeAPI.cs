// Stand-in for the bike device's Java API (dorlatro/bike/unity/BikeAPI). No device: the speed, the
// steering and the button events come from the host (the player's commands or a test); the magnet
// resistance it is given is printed.
using System;
using System.Collections.Generic;

namespace dorlatro.bike.unity
{
    public class BikeAPI
    {
        /// <summary>False when the player is told that the bike service is not installed.</summary>
        public static bool ServiceInstalled = true;
        public static int SpeedValue;
        public static int TurnValue = 146;
        public static string BikeID = "bike-0001";
        /// <summary>The last resistance and software control the game set, -1 and false before any.</summary>
        public static int MagnetResist = -1;
        public static bool SoftwareControl;
        static readonly Queue<int> s_events = new Queue<int>();

        int m_iStatus;

        /// <summary>A press and release of the button with this code: events code &lt;&lt; 8 | down.</summary>
        public static void PressButton(int code)
        {
            lock (s_events)
            {
                s_events.Enqueue(code << 8 | 1);
                s_events.Enqueue(code << 8);
            }
        }

        public static bool CheckService() { return ServiceInstalled; }

        public void Start(string developerId) { m_iStatus = 2; }
        public void Stop() { m_iStatus = 0; }
        public int GetStatus() { return m_iStatus; }
        public int GetTurnValue() { return TurnValue; }
        public int GetSpeedValue() { return SpeedValue; }
        public int GetHWMagnetResist() { return 0; }
        public string GetBikeID() { return BikeID; }
        public object GetIAccountPersist() { return BikeID; }

        public int GetButtonEvent()
        {
            lock (s_events) return s_events.Count > 0 ? s_events.Dequeue() : 0;
        }

        public void ClearAllButtonEvent() { lock (s_events) s_events.Clear(); }
        public void SetMagnetResist(int value)
        {
            MagnetResist = value;
            Console.WriteLine("[bike] magnet resistance " + value);
        }

        public void SWControlMagnetResist(bool enable)
        {
            SoftwareControl = enable;
            Console.WriteLine("[bike] software magnet control " + (enable ? "on" : "off"));
        }
    }
}
