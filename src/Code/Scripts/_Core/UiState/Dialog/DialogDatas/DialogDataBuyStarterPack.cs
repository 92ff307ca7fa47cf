/*
 * Carries the cash store item definition for the starter pack purchase dialog and its transition
 * type; it takes no completion callback.
 */
using UnityEngine;

public class DialogDataBuyStarterPack : DialogDataBase
{
	public DefCashStoreItem starterPackCashStoreItemDef;

    public DialogDataBuyStarterPack(DefCashStoreItem starterPackCashStoreItemDef, UiTransitionType transitionType)
	{
		prefabName = "DialogBuyStarterPack";
		this.starterPackCashStoreItemDef = starterPackCashStoreItemDef;
		this.transitionType = transitionType;
	}
}
