/*
 * Carries the message shown by a waiting dialog; unlike the other dialog data here, it sets no
 * transition type.
 */
using UnityEngine;

public class DialogDataWaitingForSomething : DialogDataBase
{
	public string message;

	public DialogDataWaitingForSomething(string message)
	{
		prefabName = "DialogWaitingForSomething";
		this.message = message;
	}
}
