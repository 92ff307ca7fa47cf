/*
 * Carries the cash store item definition for the lunar pack purchase dialog, its transition type,
 * and an optional callback, null by default, to run when purchasing completes.
 */
using UnityEngine;

public class DialogDataBuyLunarPack : DialogDataBase
{
	public DefCashStoreItem lunarPackCashStoreItemDef;
    public System.Action onPurchasingCompleted;

    public DialogDataBuyLunarPack(DefCashStoreItem lunarPackCashStoreItemDef, UiTransitionType transitionType, System.Action onPurchasingCompleted = null)
	{
		prefabName = "DialogBuyLunarPack";
		this.lunarPackCashStoreItemDef = lunarPackCashStoreItemDef;
		this.transitionType = transitionType;
        this.onPurchasingCompleted = onPurchasingCompleted;
    }
}
