/*
 * Holds one current screen; each change destroys the old screen's GameObject, then creates the
 * named screen under this transform and records its name.
 */
using UnityEngine;

public class ScreenManager : Singleton<ScreenManager>
{
    private ScreenBase mCurrentScreen;

	public void ChangeScreen(string screenName)
    {
        if (mCurrentScreen != null)
        {
            GameObject.Destroy(mCurrentScreen.gameObject);
        }

        mCurrentScreen = Helpers.CreateInstance<ScreenBase>(screenName, transform);
        mCurrentScreen.screenTypeName = screenName;
    }
}
