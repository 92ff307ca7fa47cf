/// <summary>
/// A Spine character that, in Awake, records its starting local X and Y as read-only offsets and
/// registers a looping idle animation, which Start then plays; EnableComponents turns the skeleton
/// animation and this component back on.
/// </summary>
public class DiggerForDetailsPopup : SpineCharacterBase
{
    float mOffsetX;
    public float offsetX {
        get { return mOffsetX; }
    }
    float mOffsetY;
    public float offsetY {
        get { return mOffsetY; }
    }

    protected override void Awake()
    {
        base.Awake();

        mOffsetX = transform.GetLocalPositionX();
        mOffsetY = transform.GetLocalPositionY();

        AddAnimation("idle", true, "");
    }

    // Use this for initialization
    void Start()
    {
        PlayAnimation("idle", false);
    }

    public void EnableComponents()
    {
        mSkeletonAnimation.enabled = true;
        enabled = true;
    }
}
