/*
 * Logs messages stamped with the seconds since startup, such as "[Session 12.345] ...", formatting
 * only when arguments are given.
 */
using UnityEngine;

public class Session : Singleton<Session>
{
	public static void Log(string format, params object[] args)
	{
		string message = (args == null || args.Length == 0) ? format : string.Format(format, args);
		UnityEngine.Debug.Log(string.Format("[Session {0:0.000}] {1}", Time.realtimeSinceStartup, message));
	}
}
