/*
 * Definition row for an item drop: its ID and two sprite names.
 */
using System;


[Serializable]
public class DefItemDrop : DefBase {

	public int defId { get; private set; }
	public string spriteName { get; private set; }
	public string spriteNameUiSpriteCollection { get; private set; }
}
