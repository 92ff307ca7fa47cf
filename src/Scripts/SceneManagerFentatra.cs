/*
 * Switches scenes with a full-screen overlay that fades to black and back around the load, with an
 * optional loading screen in between. With the loading screen, the order is fade to black, show
 * the screen, fade to clear, load, then after sceneLoaded fade to black, hide the screen and fade
 * to clear. Without it, the overlay is set to black at once, the scene loads, and it fades to
 * clear. The inTransition flag is true from ChangeScene until the last fade ends.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagerFentatra : PersistentSingleton<SceneManagerFentatra> {
    public const float DARKNESS_OVERLAY_Z_POSITION = -8f;
	/// <summary>
	/// Length of each fade. A transition with the loading screen runs four fades, about 2 s plus
	/// load time.
	/// </summary>
	public const float TWEEN_TIME_SECONDS = 0.5f;
    
    private tk2dSlicedSprite mDarknessOverlay;
	private LoadingScreen mLoadingScreen;
	private string mNextSceneType;
	/// <summary>
	/// Set right before SceneManager.LoadScene so HandleSceneLoaded can log the load duration.
	/// </summary>
	private DateTime mLoadingStartTime;
	private bool mInTransition;
	private Color mClearColor = new Color(0f, 0f, 0f, 0f);
	private Color mFadeToColor = Color.black;
	private bool mShowLoadingScreen = true;
	/// <summary>
	/// When false, scenes load at once with no fades and the flag clears as soon as loading
	/// finishes.
	/// </summary>
	private bool mUseSceneTransitions = true;

    public override void Awake() {
        base.Awake();

        CreateDarknessOverlay();

        mLoadingScreen = Helpers.CreateInstance<LoadingScreen>("LoadingScreen", transform);
        mLoadingScreen.gameObject.SetActive(false);

        // Subscribed once on this persistent object, so the handler runs for every later scene
        // load.
        SceneManager.sceneLoaded += HandleSceneLoaded;
    }

    private void CreateDarknessOverlay() {
        var darknessOverlayPrefab = Resources.Load("TransitionDarknessOverlay") as GameObject;
        GameObject darknessOverlay = Instantiate(darknessOverlayPrefab);
        DontDestroyOnLoad(darknessOverlay);
        darknessOverlay.transform.SetParent(transform);

        mDarknessOverlay = darknessOverlay.GetComponent<tk2dSlicedSprite>();
        // Sized 4 units past the screen extents and shifted by -2 on x and y, so it overhangs each
        // edge by 2.
        mDarknessOverlay.dimensions = new Vector2(Helpers.ScreenExtentsWidth + 4f, Helpers.ScreenExtentsHeight + 4f);
        mDarknessOverlay.transform.localPosition =
            new Vector3(-2f,
                -2f,
                DARKNESS_OVERLAY_Z_POSITION);

        mDarknessOverlay.gameObject.SetActive(false);
    }

    public void ChangeScene(SceneType sceneType, bool showLoadingScreen = true) {
        ChangeScene(sceneType.ToString(), showLoadingScreen);
    }

	public void ChangeScene(string sceneName, bool showLoadingScreen = true) {
		mInTransition = true;
		mShowLoadingScreen = showLoadingScreen;

		mNextSceneType = sceneName;

        // The audio mixer stops before any fade begins.
        MasterAudio.StopMixer();

		if(mUseSceneTransitions) {
			if(showLoadingScreen) {
				FadeToBlack(ShowLoadingScreen);
			}
			else {
                // No fade-out on this path: the overlay jumps straight to black before the load.
                mDarknessOverlay.color = mFadeToColor;
				LoadScene();
			}
		}
		else {
			mLoadingStartTime = DateTime.UtcNow;
			SceneManager.LoadScene(mNextSceneType);
		}
	}
    
    private void ShowLoadingScreen() {
        mLoadingScreen.gameObject.SetActive(true);
        mLoadingScreen.SetLoadingSprite(mNextSceneType);

        FadeToClear(LoadScene);
    }

	private void LoadScene() {
		Session.Log("Loading scene: {0}", mNextSceneType);

		mLoadingStartTime = DateTime.UtcNow;
		SceneManager.LoadScene(mNextSceneType);
	}

	/// <summary>
	/// The choice between paths relies on mShowLoadingScreen, which keeps the value set by the last
	/// ChangeScene.
	/// </summary>
	private void HandleSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
		TimeSpan totalLoadTime = DateTime.UtcNow.Subtract(mLoadingStartTime);

		Session.Log("Scene loaded: {0}, load time: {1} seconds", mNextSceneType, totalLoadTime.TotalSeconds.ToString("0.000"));
		if(mUseSceneTransitions) {
			if(mShowLoadingScreen) {
				FadeToBlack(HideLoadingScreen);
			}
			else {
				FadeToClear(DoneTransitioningToNewScene);
			}
		}
		else {
			mInTransition = false;
		}
	}

	private void HideLoadingScreen() {
		mLoadingScreen.gameObject.SetActive(false);

		FadeToClear(DoneTransitioningToNewScene);
	}

	private void DoneTransitioningToNewScene() {
        mDarknessOverlay.gameObject.SetActive(false);
		mInTransition = false;
	}

	/// <summary>
	/// The overlay is activated and reset to clear first, so each fade starts from a known color
	/// whatever the last tween left. The callback runs from the tween's OnComplete.
	/// </summary>
	private void FadeToBlack(Action onFadeComplete) {
        mDarknessOverlay.gameObject.SetActive(true);
        mDarknessOverlay.color = mClearColor;

        DG.Tweening.DOTween.To(() => mDarknessOverlay.color, x => mDarknessOverlay.color = x, mFadeToColor, TWEEN_TIME_SECONDS)
			.OnComplete(() => {
				onFadeComplete.Invoke();
			});
	}

	private void FadeToClear(Action onFadeComplete) {
        mDarknessOverlay.gameObject.SetActive(true);
        mDarknessOverlay.color = mFadeToColor;

        DG.Tweening.DOTween.To(() => mDarknessOverlay.color, x => mDarknessOverlay.color = x, mClearColor, TWEEN_TIME_SECONDS)
			.OnComplete(() => {
				onFadeComplete.Invoke();
			});
	}

	public bool inTransition {
		get { return mInTransition; }
	}
}
