/*
 * Sizes a tooltip callout to fit its text and can keep it hidden until a delay has passed. SetData
 * measures the label's preferred size, caps the width, pads both dimensions by SIDE_GAP to set the
 * layout bounds, shifts left- or right-aligned labels, and then calls CalculateSize. While the
 * tooltip is hidden, Update adds up elapsed time and activates visualParent once the delay is
 * reached.
 */
using UnityEngine;
using TMPro;

public class CalloutTooltip : CalloutBase
{
	public const float SIDE_GAP = 10f;
    public GameObject visualParent;
	public TextMeshPro label;

    /// <summary>
    /// Seconds to wait before showing, compared against mCurTimeS, which Update advances by
    /// Time.deltaTime.
    /// </summary>
    private float mDelayBeforeShowing;

    private float mCurTimeS;
    private bool mShowing;

    public override void SetData(IGuiData theCalloutData)
	{
		base.SetData(theCalloutData);

		CalloutDataTooltip data = theCalloutData as CalloutDataTooltip;

		label.text = data.text;
		// Forcing the mesh update makes preferredWidth and preferredHeight reflect the new text
		// right away.
		label.ForceMeshUpdate();

		Vector3 fittedTextSize = new Vector3(label.preferredWidth, label.preferredHeight, 0);
		float fittedLabelWidth = fittedTextSize.x;
        float fittedLabelHeight = fittedTextSize.y;
        // Caps the width 50 below the screen extents width; for example, with an extent of 600 and
        // text measuring 700, the label's rect is narrowed to 550 while the height keeps its
        // measured value.
        if (fittedTextSize.x > Helpers.ScreenExtentsWidth - 50)
		{
            fittedLabelWidth = Helpers.ScreenExtentsWidth - 50;
            Vector2 currentSize = label.rectTransform.sizeDelta;
            label.rectTransform.sizeDelta = new Vector2(fittedLabelWidth, currentSize.y);
        }

		// SIDE_GAP pads each side, so a 550-wide label gives a callout 570 wide.
		float fittedCalloutWidth = fittedLabelWidth + (SIDE_GAP*2);
        float fittedCalloutHeight = fittedLabelHeight + (SIDE_GAP*2);

        //Update the background with the new size
		Vector3 minBounds = uiLayout.GetMinBounds();
		Vector3 maxBounds = uiLayout.GetMaxBounds();
        // The minimum corner and the max z stay fixed, so only the far x and y edges move to fit
        // the padded size.
        uiLayout.SetBounds(minBounds, new Vector3(minBounds.x + fittedCalloutWidth, minBounds.y + fittedCalloutHeight, maxBounds.z));

        //Update the label based on the set label text alignment
        if (label.alignment == TextAlignmentOptions.Left)
        {
            // Shifts a left-aligned label right by half its unused rect width; for example, a rect
            // 400 wide holding 300 of text moves to x 50. When the width was capped, the rect
            // equals the fitted width, so the shift is 0.
            float xPos = (label.rectTransform.rect.width - fittedLabelWidth) / 2f;
            label.rectTransform.SetLocalPositionX(xPos);
        }
        else if (label.alignment == TextAlignmentOptions.Right)
        {
            float xPos = -(label.rectTransform.rect.width - fittedLabelWidth) / 2f;
            label.rectTransform.SetLocalPositionX(xPos);
        }
        else
        {
            //The current label is center aligned, so no need to change it
        }

        CalculateSize();

        mDelayBeforeShowing = data.delayBeforeShowing;
        // A delay of zero or less marks the tooltip as showing without changing visualParent's
        // active state.
        if (mDelayBeforeShowing > 0f)
        {
            mShowing = false;
            mCurTimeS = 0f;
            visualParent.gameObject.SetActive(false);
        }
        else
        {
            mShowing = true;
        }       
    }

    private void Update()
    {
        // Once the tooltip is showing, Update does nothing further.
        if (mShowing)
        {
            return;
        }
        mCurTimeS += Time.deltaTime;
        if (mCurTimeS >= mDelayBeforeShowing)
        {
            mShowing = true;
            visualParent.gameObject.SetActive(true);
        }
    }
}
