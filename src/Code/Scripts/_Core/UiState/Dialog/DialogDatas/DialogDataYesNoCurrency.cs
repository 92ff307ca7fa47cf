/*
 * Carries a yes/no dialog that also shows a currency amount for a given item drop type, together
 * with its text, button captions, click actions and transition type. As with the plain yes/no
 * data, each No argument comes before the matching Yes argument.
 */
using UnityEngine;

public class DialogDataYesNoCurrency : DialogDataBase
{
    public ItemDropType itemDropType;
    public double currencyAmount;
	public string text;
	public System.Action buttonNoClicked;
	public System.Action buttonYesClicked;
	public string buttonNoText;
	public string buttonYesText;

    public DialogDataYesNoCurrency(ItemDropType itemDropType, double currencyAmount, string text, System.Action buttonNoClicked, System.Action buttonYesClicked, string buttonNoText, string buttonYesText, UiTransitionType transitionType)
	{
		prefabName = "DialogYesNoCurrency";
        this.itemDropType = itemDropType;
        this.currencyAmount = currencyAmount;
		this.text = text;
		this.buttonNoClicked = buttonNoClicked;
		this.buttonYesClicked = buttonYesClicked;
		this.buttonNoText = buttonNoText;
		this.buttonYesText = buttonYesText;
		this.transitionType = transitionType;
	}
}
