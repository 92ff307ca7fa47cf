/*
 * Carries the text for a plain text callout and names the prefab that displays it.
 */
using UnityEngine;

public class CalloutDataSimpleText : CalloutDataBase
{
	public string text;

	public CalloutDataSimpleText(string text)
	{
		prefabName = "CalloutSimpleText";
		this.text = text;
	}
}
