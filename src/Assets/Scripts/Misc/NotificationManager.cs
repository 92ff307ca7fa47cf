/*
 * Shows one notification at a time: it slides down from above the screen, waits, then slides back
 * up and is destroyed. Requests that arrive while one is showing are hidden and queued. Each
 * finished notification starts the next one in the queue. mCurNotification and mNotificationTween
 * hold the notification now on screen.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class NotificationManager : PersistentSingleton<NotificationManager>
{
    public const float NOTIFICATION_Z_POSITION = -11f;

    tk2dCamera  mCamera;
    
    /// <summary>
    /// Kept alive after it finishes so the same tween can be played backwards for the exit.
    /// </summary>
    Tween mNotificationTween;
    Notification mCurNotification;

    Queue<Notification> mNotificationQueue;
        
    public override void Awake()
    {
		base.Awake();
        
        LocateObjects();
    }
    
	virtual protected void LocateObjects()
	{
		// Currently we have a single camera for all things UI
		mCamera = tk2dCamera.Instance;
		if ( mCamera == null )
		{
			Debug.LogError( "{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name );
		}

        mNotificationQueue = new Queue<Notification>();
    }

    /// <summary>
    /// Each notification starts just above the top edge, centred horizontally. For example, with a
    /// height of 100 and a screen height of 768 it starts at y = 868.
    /// </summary>
    public void ShowNotification(Notification notification, float tweenTime = 0.5f, float delayTime = 2.5f)
    {
        //Starts notification offscreen
        notification.gameObject.transform.position = new Vector3((Helpers.ScreenExtentsWidth - notification.Width)/2, Helpers.ScreenExtentsHeight + notification.Height, NOTIFICATION_Z_POSITION);

        notification.transform.SetParent(transform);

        notification.Init(delayTime, tweenTime);

        if (mCurNotification == null)
        {
            StartNotificationDropdown(notification);
        }
        else
        {
            // Hidden until TweenCompleteBackwards dequeues it.
            notification.gameObject.SetActive(false);
            mNotificationQueue.Enqueue(notification);
        }
    }

    private void StartNotificationDropdown(Notification notification)
    {
        notification.gameObject.SetActive(true);

        float iPhoneYOffset = Helpers.isIphoneX ? Constants.IPHONE_X_UI_OFFSET_Y : 0;
        // Drops by Height plus the iPhone X offset. For example, 868 - 100 - 0 ends at y = 768.
        mNotificationTween = DOTween.To(() => notification.transform.position.y, x => notification.transform.SetPositionY(x), (notification.transform.position.y - notification.Height - iPhoneYOffset), notification.tweenTime)
            .SetAutoKill(false)
            .OnComplete(TweenCompleteForwards);

        mCurNotification = notification;
    }

    private void TweenCompleteForwards()
    {
        // With a delayTime of zero or less, the notification stays until HideCurrentNotification
        // is called.
        if (mCurNotification.delayTime > 0)
            this.CallActionDelayed(TweenStartBackwards, mCurNotification.delayTime);
    }

    private void TweenStartBackwards()
    {
        mNotificationTween.PlayBackwards();
        // OnRewind fires when the backwards play reaches the start, which is the offscreen
        // position.
        mNotificationTween.OnRewind(TweenCompleteBackwards);
    }

    private void TweenCompleteBackwards()
    {
        mNotificationTween.Kill();
        Destroy(mCurNotification.gameObject);

        if(mNotificationQueue.Count > 0)
        {
            StartNotificationDropdown(mNotificationQueue.Dequeue());
        }
    }

    public void HideCurrentNotification()
    {
        // Cancels the pending delayed exit so it can't run a second time.
        this.StopDelayedActions();
        TweenStartBackwards();
    }
}
