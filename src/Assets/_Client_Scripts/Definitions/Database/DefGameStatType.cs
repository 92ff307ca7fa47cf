/*
 * Game stat type definition holding read-only display flags and a localized name looked up by
 * defId.
 */
using UnityEngine;
using System;


[Serializable]
public class DefGameStatType : DefBase {

	public int defId { get; private set; }
	public bool isCurGameStat { get; private set; }
	public bool formatAsTime { get; private set; }
	public bool formatAsSpecialFormat { get; private set; }

	// Properties

	public string name {
		get { return L.Get(string.Format("GameStat_{0}", defId)); }
	}
}
