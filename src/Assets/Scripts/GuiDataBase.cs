/*
 * Plain data holder carrying the prefab name that GuiBase.Create loads.
 */
using UnityEngine;

public class GuiDataBase : IGuiData
{
	public string prefabName {get; set;}
}
