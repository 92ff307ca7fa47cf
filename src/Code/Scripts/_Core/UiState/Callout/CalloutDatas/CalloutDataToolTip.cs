/*
 * Carries tooltip text plus an optional delay in seconds before it appears; the default of zero
 * shows it at once.
 */
using UnityEngine;

public class CalloutDataTooltip : CalloutDataBase
{
	public string text;
	public float delayBeforeShowing;

	public CalloutDataTooltip(string text, float delayBeforeShowing = 0f)
	{
		prefabName = "CalloutTooltip";
		this.text = text;
		this.delayBeforeShowing = delayBeforeShowing;
	}
}
