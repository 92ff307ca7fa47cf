/// <summary>
/// How a dialog or popup appears; the popups here pass Grow.
/// </summary>
public enum UiTransitionType
{
	UseDefault,
	None,
	Grow,
	SlideLeftToRight,
	SlideRightToLeft
}
