/// <summary>
/// Derived dialog classes should use this as a point to start passing options they need to display
/// </summary>
public class DialogDataBase : GuiDataBase
{
	public UiTransitionType transitionType = UiTransitionType.UseDefault;
}
