/// <summary>
/// Wraps UnityEngine.Debug logging with composite format strings. string.Format runs only when
/// arguments are passed, so a message that holds braces but has no arguments is logged as is.
/// LogErrorFormat behaves like LogError.
/// </summary>
public static class Debug
{
	public static void Log(string format, params object[] args)
	{
		UnityEngine.Debug.Log(Format(format, args));
	}

	public static void LogWarning(string format, params object[] args)
	{
		UnityEngine.Debug.LogWarning(Format(format, args));
	}

	public static void LogError(string format, params object[] args)
	{
		UnityEngine.Debug.LogError(Format(format, args));
	}

	public static void LogErrorFormat(string format, params object[] args)
	{
		UnityEngine.Debug.LogError(Format(format, args));
	}

	private static string Format(string format, object[] args)
	{
		return (args == null || args.Length == 0) ? format : string.Format(format, args);
	}
}
