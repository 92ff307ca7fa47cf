/*
 * Shows a tutorial message with a single dismiss button. SetData copies the tutorial type and text
 * from a CalloutDataOneButtonTutorial, then sizes the callout. Clicking the button or pressing
 * Escape reports the stored tutorial type to TutorialManager as dismissed and then closes the
 * current callout through CalloutManager.
 */
using UnityEngine;
using TMPro;

public class CalloutOneButtonTutorial : CalloutBase
{
	public const float SIDE_GAP = 10f;
	public TextMeshPro label;
    public tk2dUIItem buttonUiItem;

    private TutorialType mTutorialType;
    //-------------------------------------
    //Unity Functions
    //-------------------------------------
    protected override void OnEnable()
    {
        base.OnEnable();

        // The handler is attached only while enabled; removing it in OnDisable keeps a later
        // re-enable from attaching it twice.
        buttonUiItem.OnClick += HandleButtonClicked;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        buttonUiItem.OnClick -= HandleButtonClicked;
    }

    void HandleButtonClicked()
    {
        // The tutorial is marked dismissed before the callout closes, so mTutorialType must
        // already have been set by SetData.
        Singleton<TutorialManager>.Instance.TutorialDismissed(mTutorialType);

        Singleton<CalloutManager>.Instance.CloseCallout();
    }

    void Update()
    {
        // Escape dismisses the callout exactly as a click does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleButtonClicked();
        }
    }

    //-------------------------------------
    //User Functions
    //-------------------------------------
    public override void SetData(IGuiData theCalloutData)
    {
        base.SetData(theCalloutData);

        // Callers must pass a CalloutDataOneButtonTutorial; with any other type the cast gives
        // null and the next line throws.
        CalloutDataOneButtonTutorial data = theCalloutData as CalloutDataOneButtonTutorial;

        mTutorialType = data.tutorialType;

        label.text = data.text;

		CalculateSize();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
