/*
 * Definition row for a player stat type: its ID and starting value.
 */
using System;


[Serializable]
public class DefPlayerStatType : DefBase {

	public int defId { get; private set; }
	public double initialValue { get; private set; }
}
