/// <summary>
/// Data handed to an IGui, carrying a prefab name.
/// </summary>
public interface IGuiData
{
	string prefabName { get; set; }
}
