// Stand-in for the SRDebugger plug-in (in-game debug panel, not available here): the host's `option` command is the
// panel that calls SROptions members, so there is nothing to set up.

public static class SRDebug {
	public static void Init() {
		// The panel is the host's `option` command.
	}
}
