/*
 * Counts how many times one cash store item has been bought, with its def fetched by defId on each
 * read.
 */
using System;


[Serializable]
public class DataCashStoreItem
{
	public int		defId;
	public int		numPurchased;

    public void Init( int defId )
    {
        this.defId = defId;
        numPurchased = 0;
    }

	public DefCashStoreItem cashStoreItemDef { get { return Singleton<DefDataManager>.Instance.GetCashStoreItemDef( defId ); } }
}
