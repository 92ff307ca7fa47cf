/*
 * Simple popup that shows a heading and a message from PopupDataMessageOneButton, with one button
 * that dismisses it through the popup manager. The click handler is attached in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;

public class PopupMessageOneButton : PopupBase
{
	public tk2dUIItem okayButton;
	public TMPro.TextMeshPro headingLabel;
	public TMPro.TextMeshPro messageLabel;
	
	#region Monobehaviour
	public PopupMessageOneButton()
	{

	}
	
	private void OnEnable()
	{
		okayButton.OnClick += HandleOkayClicked;
	}
	
	private void OnDisable()
	{
		okayButton.OnClick -= HandleOkayClicked;
	}
	#endregion
	
	#region Event handlers
	private void HandleOkayClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
	}
	#endregion
	
	public override void SetData(IGuiData thePopupData)
	{	
		base.SetData(thePopupData);
		
		PopupDataMessageOneButton data = thePopupData as PopupDataMessageOneButton;
		
		headingLabel.text = data.headingText;
		messageLabel.text = data.message;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
