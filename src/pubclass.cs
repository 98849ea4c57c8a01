/*
 * Holds an application-wide start time and run-time string in static fields, so every instance and
 * caller shares the same two values.
 */
using System;
using System.Web;

public class pubclass
{
    private static DateTime m_startTime;
    private static string m_runtime;
    public pubclass()
    {}
    public static DateTime StartTime
    {
        get { return m_startTime; }
        set { m_startTime = value; }
    }

    public static string RunTime
    {
        get { return m_runtime; }
        set { m_runtime = value; }
    }
}
