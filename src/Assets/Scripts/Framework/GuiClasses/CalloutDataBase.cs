/// <summary>
/// Derived dialog classes should use this as a point to start passing options they need to display
/// </summary>
public class CalloutDataBase : GuiDataBase
{
	public bool isModal = true;
	public bool closeOnTouchCallout = true;
	public bool closeOnTouchOutsideCallout = true;
}
