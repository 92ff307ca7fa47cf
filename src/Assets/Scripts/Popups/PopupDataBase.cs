/// <summary>
/// Popup settings: darkness overlay on or off and its alpha, vertical offset, centering and
/// transition type.
/// </summary>
public class PopupDataBase : GuiDataBase
{
    public bool ShowDarknessOverlay;
    public float DarknessOverlayAlpha;
    public float yOffset;
	public bool CenteredOnScreen = true;
    public UiTransitionType transitionType = UiTransitionType.UseDefault;
}
