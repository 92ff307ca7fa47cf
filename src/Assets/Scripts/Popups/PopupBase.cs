using DG.Tweening;
using UnityEngine;

public class PopupBase : GuiBase
{
    public tk2dUILayout popupLayout;

    //Scale of the popup being displayed in its standard location on screen (for popups with different animations, the rendered scale may be different due to DOTween operations)
    private float mPopupWidth;
    private float mPopupHeight;
    private PopupDataBase mPopupData;

    public float popupWidth
    {
        get { return mPopupWidth; }
    }

    public float popupHeight
    {
        get { return mPopupHeight; }
    }

    public PopupDataBase popupData { get { return mPopupData; } }
    
    public override void SetData( IGuiData popupData )
	{
		base.SetData( popupData );
        
        mPopupData = popupData as PopupDataBase;

        if (popupLayout == null)
        {
            Debug.LogError("{0} - popupLayout must be set!", GetType().Name );
        }

        CalculateSize();
	}
    //This way we don't have to deal with scaling for our popups, which is especially needed for the smaller popups
    public void CalculateSize()
    {
        Vector3 maxBounds = popupLayout.GetMaxBounds();
        Vector3 minBounds = popupLayout.GetMinBounds();

        mPopupWidth = maxBounds.x - minBounds.x;
        mPopupHeight = maxBounds.y - minBounds.y;
    }

    protected float CalculateFullScreenPopupHeightToUse()
    {
        var retVal = Helpers.ScreenExtentsHeight - 20;

        if (Helpers.isIphoneX)
            retVal -= Constants.IPHONE_X_UI_OFFSET_Y * 2;

        return retVal;
    }
}
