/*
 * Definition row for a group of stats under one localized title. CacheValues strips spaces and
 * splits the ID list, so "3, 5" becomes "3" and "5".
 */
using System;


[Serializable]
public class DefStatCategory : DefBase {

	public int defId { get; private set; }
	public string gameStatDefIdValues { get; private set; }

	[NonSerialized] private string[] mGameStatDefIds;

	public override void CacheValues () {
		mGameStatDefIds = gameStatDefIdValues.Replace(" ", "").Split(',');
	}

	// Properties

	public string title {
		get { return L.Get("StatCategory_{0}", defId); }
	}

	public string[] gameStatDefIds {
		get { return mGameStatDefIds; }
	}
}
