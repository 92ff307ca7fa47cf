/*
 * Carries the text and tutorial type for a one-button tutorial callout and names its prefab.
 */
using UnityEngine;

public class CalloutDataOneButtonTutorial : CalloutDataBase
{
	public string text;
	public TutorialType tutorialType;

	public CalloutDataOneButtonTutorial(string text, TutorialType tutorialType)
	{
		prefabName = "CalloutOneButtonTutorial";
		this.text = text;
		this.tutorialType = tutorialType;

		// Both close flags are off, so taps inside or outside the callout leave it open and only
		// its own button or Escape dismisses it.
		closeOnTouchCallout = false;
		closeOnTouchOutsideCallout = false;
	}
}
