/*
 * Carries the cash store item definition for the ruby pack purchase dialog, its transition type,
 * and an optional callback, null by default, to run when purchasing completes.
 */
using UnityEngine;

public class DialogDataBuyRubyPack : DialogDataBase
{
	public DefCashStoreItem rubyPackCashStoreItemDef;
    public System.Action onPurchasingCompleted;

    public DialogDataBuyRubyPack(DefCashStoreItem rubyPackCashStoreItemDef, UiTransitionType transitionType, System.Action onPurchasingCompleted = null)
	{
		prefabName = "DialogBuyRubyPack";
		this.rubyPackCashStoreItemDef = rubyPackCashStoreItemDef;
		this.transitionType = transitionType;
        this.onPurchasingCompleted = onPurchasingCompleted;
    }
}
