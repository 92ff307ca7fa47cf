// Stand-in for the UniClipboard plug-in (the device clipboard, not available here): holds the text in memory.
public static class UniClipboard {
	static string sText = string.Empty;

	public static void SetText(string str) { sText = str ?? string.Empty; }

	public static string GetText() { return sText; }
}
