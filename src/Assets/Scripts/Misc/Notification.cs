/*
 * A notification panel that measures its layout size in Awake and stores the delay and tween times
 * that Init hands it.
 */
using UnityEngine;

public class Notification : MonoBehaviour
{
    public float Width {get; private set; }
    public float Height {get; private set; }
    public float delayTime {get; private set;}
    public float tweenTime {get; private set;}

    public tk2dUILayout layout;

    private void Awake()
    {
        Vector3 maxBounds = layout.GetMaxBounds();
        Vector3 minBounds = layout.GetMinBounds();

        // The size is the span between the layout's min and max bound corners.
        Width = maxBounds.x - minBounds.x;
        Height = maxBounds.y - minBounds.y;
    }

    public void Init(float delayTime, float tweenTime)
    {
        this.delayTime = delayTime;
        this.tweenTime = tweenTime;
    }
}
