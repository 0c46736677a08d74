/*
 * While enabled, copies every Unity log message into an on-screen text area, newest first, by
 * subscribing to Application.logMessageReceived in OnEnable and unsubscribing in OnDisable.
 */
using UnityEngine;

namespace DebugStuff {
    public class DebugBuild : MonoBehaviour
    {
        string output;
        string stack;

        public static bool debugOn = false;
        static string myLog = string.Empty;

        void OnEnable()
        {
            Application.logMessageReceived += Log;
        }
        void OnDisable()
        {
            Application.logMessageReceived -= Log;
        }

        public void Log(string logString, string stackTrace, LogType type)
        {
            output = logString;
            stack = stackTrace;
            myLog = output + "\n" + myLog;
            // Once the log passes 5000 characters, it is cut to its first 4000, which drops the
            // oldest messages.
            if (myLog.Length > 5000)
            {
                myLog = myLog.Substring(0, 4000);
            }
        }
        void OnGUI()
        {
            myLog = GUI.TextArea(new Rect(100, 10, Screen.width - 200, 150), myLog);
        }
    }
}
