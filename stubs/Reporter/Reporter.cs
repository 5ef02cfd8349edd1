// Stand-in for the Reporter log viewer (Unity Logs Viewer: Reporter, ReporterMessageReceiver), an in-game console
// that the game turns on for debug builds. No drawing: while enabled the Reporter keeps the recent log entries.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    const int MaxEntries = 1000;

    struct Entry
    {
        public string condition;
        public string stacktrace;
        public LogType type;
    }

    readonly List<Entry> m_Entries = new List<Entry>();

    void OnEnable()
    {
        Application.logMessageReceived += CaptureLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= CaptureLog;
    }

    void CaptureLog(string condition, string stacktrace, LogType type)
    {
        if (m_Entries.Count >= MaxEntries) m_Entries.RemoveAt(0);
        m_Entries.Add(new Entry { condition = condition, stacktrace = stacktrace, type = type });
    }
}

// Receives the Reporter's messages (on show, hide, log); the game only turns it on.
public class ReporterMessageReceiver : MonoBehaviour
{
}
