/*
 * Definition row for one region of a planet. CacheValues parses the comma-separated
 * isoTileIdValues text into the integer list isoTileIds, which stays null until it runs.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


[Serializable]
public class DefPlanetRegion : DefBase {

	public int defId { get; private set; }
	public int planetDefId { get; private set; }
	public string isoTileIdValues { get; private set; }

	[NonSerialized] private List<int> mIsoTileIds;

	public override void CacheValues () {
		mIsoTileIds = new List<int>();

		// Turns brackets and other marks into spaces, so "[4,9]" becomes " 4,9 ", whose pieces
		// int.Parse still reads as 4 and 9.
		string tempString = Regex.Replace(isoTileIdValues, "[^\\d\\$,\\$.]"," ");
		string[] stringValues = tempString.Split(',');

		for (int i = 0; i < stringValues.Length; i++) {
			mIsoTileIds.Add(int.Parse(stringValues[i]));
		}
	}

	// Properties

	public string name {
		get { return L.Get("PlanetRegionName_{0}", defId); }
	}

	public List<int> isoTileIds {
		get { return mIsoTileIds; }
	}
}
