/*
 * Runs the main digging screen. Awake builds the HUD and helper managers, Start sets up the dirt
 * layer and the click areas, and Update turns taps, auto-clicks and passive damage per second into
 * damage on the current dirt layer. All damage in this class goes through DamageBlock; when the
 * layer breaks, it spawns drops, updates stats and planet completion, advances curLayerId and has
 * IsoTileHandler play the destruction. When IsoTileHandler raises its layer-destroyed event, the
 * next layer is initialised. Static fields carry the hero's sleep state and the buy quantity
 * across the scene reloads done by Prestige and ChangePlanet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class ClickGame : Singleton<ClickGame>
{
	//==================== OBJECT POOL PREFABS =======================
	public GameObject objectPoolPrefab;
	
	
	/// <summary>
	/// Below this many seconds away, no offline coins are granted, unless some pending away coins
	/// are already waiting to be collected.
	/// </summary>
	private const int MIN_SECONDS_FOR_COIN_BONUS_WHILE_AWAY = 120;
	
	/// <summary>
	/// Raised by IncrementBuyQuantityType with the new amount, which can be BUY_QUANTITY_MAX (-1).
	/// </summary>
	public delegate void BuyQuantityModified( int buyQuantity );
	public static event BuyQuantityModified OnBuyQuantityModified;
	
	/// <summary>
	/// Raised from DestroyActiveBlock with the planet's curLayerId, which DamageBlock has already
	/// incremented for the layer that just broke.
	/// </summary>
	public delegate void DirtLayerDestroyed( int totalBlocksDestroyed );
	public static event DirtLayerDestroyed OnDirtLayerDestroyed;
	
	/// <summary>
	/// Raised once per destruction of a core sample layer, after the planet data is marked
	/// complete.
	/// </summary>
	public delegate void PlanetCompleted( DefPlanet planetDef );
	public static event PlanetCompleted OnPlanetCompleted;
	
	
	public GameObject gameHudPrefab;
	public GameObject dirtTopAreaPrefab;
	public GameObject bigBangAnimationPrefab;
	public MoneyNumber moneyNumberPrefab;
	public DamageNumber damageNumberPrefab;
	public Transform numberLabelsParent;
	
	public tk2dUIItem dirtBlocksClickAreaUiItem;
	
	public GameObject prestigeDarknessOverlayPrefab;
	
	public GameObject buildingManagerPrefab;
	
	public GameObject adOfferManagerPrefab;
	
	
	public DirtLayerLogic dirtLayerLogic;
	public IsoTileHandler isoTileHandler;
	public GameObject itemDropsTweeningParent;
	



	#region Private Variables
	private const float BLOCK_START_Y = 360f;
	/// <summary>
	/// Coin drop count is interpolated between these bounds by how long the layer took to break.
	/// See DamageBlock.
	/// </summary>
	private const int MIN_COIN_DROPS = 2;
	private const int MAX_COIN_DROPS = 8;
	/// <summary>
	/// Seconds of digging at which a layer reaches MAX_COIN_DROPS; slower layers are capped at that
	/// count.
	/// </summary>
	private const float LAYER_DESTROY_TIME_FOR_MAX_COIN_DROPS = 5f;
	/// <summary>
	/// Fossil drops are capped at this count. CheckAllowEarthworms also uses this value as a
	/// layer-count threshold.
	/// </summary>
	private const int MAX_FOSSIL_DROPS = 10;
	
	private GameHud mGameHud;
	private DirtTopArea mDirtTopArea;
	private BigBangAnimation mBigBangAnimation;
	/// <summary>
	/// True from the start of the big bang animation in Prestige. While true, autosave, the exit
	/// dialog, layer sounds and damage are all suppressed.
	/// </summary>
	private bool mPlayingBigBangAnimation = false;
	private bool mIsChangingScenes = false;
	
	private Player mPlayer;
	
	public const int BUY_QUANTITY_NORMAL = 1;
	/// <summary>
	/// Sentinel in the buy quantity cycle that stands for buying as many as possible rather than a
	/// count.
	/// </summary>
	public const int BUY_QUANTITY_MAX = -1;
	private List<int> mBuyQuantityTypes = new List<int> { BUY_QUANTITY_NORMAL, 10, 25, 100, BUY_QUANTITY_MAX };
	/// <summary>
	/// Static so the chosen buy quantity survives scene reloads; Prestige resets it to 0 (quantity
	/// 1).
	/// </summary>
	private static int s_BuyQuantityTypeIndex = 0;
	
	/// <summary>
	/// Starts at the planet's curLayerId for the Init calls in Start; each AddBlockRow call then
	/// moves it up by one.
	/// </summary>
	private int mNextDirtLayerIndex;
	private int mBlocksCreatedThisGame;
	
	/// <summary>
	/// Per-second accumulators, flushed into player stats and zeroed once a second by Update.
	/// </summary>
	private int mClicksThisSecond = 0;
	private double mDamageThisSecond = 0;
	
	private float mOneSecondCurTimeS = 0;
	private float mTimeSinceLastSaveS = 0f;
	private float mTimeSinceClickS = 0;
	
	/// <summary>
	/// A layer destroyed in less time than this counts as fast digging, which lowers the
	/// destruction sound volume and is passed to IsoTileHandler.
	/// </summary>
	private const float FAST_DIG_THRESHOLD_SECONDS = 0.15f;
	
	private int mFrameCountWhenClickSoundLastPlayed = 0;
	/// <summary>
	/// Minimum frames between dirt-hit sounds, so rapid multi-taps do not stack the same sound
	/// every frame. Set in Awake from the target frame rate.
	/// </summary>
	private int mMinNumFramesBeforeAllowingDirtHitSound;
	
	#region Player State Preservation Between Scenes
	/// <summary>
	/// Static so a sleeping hero stays asleep across scene reloads; Start turns it back into a
	/// near-expired sleep timer.
	/// </summary>
	private static bool s_HeroSleeping = false;
	#endregion Player State Preservation Between Scenes
	
	private DefPlanet mCurPlanetDef;
	private DataPlanet mCurPlanetData;
	
	private PlanetTimeline mPlanetTimeline;
	
	private bool mAllowEarthworms = false;
	
	/// <summary>
	/// Instant kills requested while a layer is still being destroyed wait here; Update applies one
	/// per frame once destruction ends.
	/// </summary>
	private int mNumInstantKillLayersPending = 0;
	
	private const float BLOCK_HP_UPDATES_PER_SECOND = 10f;
	/// <summary>
	/// 0.1 seconds, so the layer HP display refreshes ten times a second in addition to every
	/// click.
	/// </summary>
	private const float BLOCK_HP_UPDATE_INTERVAL_SECONDS = 1f / BLOCK_HP_UPDATES_PER_SECOND;
	private float mUpdateBlockHpCurTimeS = 0;
	
	/// <summary>
	/// Seconds spent on the current layer while it was live; drives coin drop count and the
	/// fast-dig check, then resets to 0 when the layer breaks.
	/// </summary>
	private float mTimeToDestroyLayer = 0;
	
	private const int BASE_NUM_ALLOWED_SLEEP_CLICKS = 2;
	private const float SLEEP_CLICKS_REFILL_TIMER_DURATION = 5f;
	/// <summary>
	/// Taps still needed to wake a sleeping hero. Refilled every SLEEP_CLICKS_REFILL_TIMER_DURATION
	/// seconds to 2, or 5 with the turbo tapper pack.
	/// </summary>
	private int mSleepClicksRemaining = BASE_NUM_ALLOWED_SLEEP_CLICKS;
	private float mCurSleepClickResetTimerS = 0;
	
	private const float SECONDS_BETWEEN_AUTO_GAME_SAVES = 120f;
	
	/// <summary>
	/// Screen spot used for auto-click and instant-kill damage numbers, plus the region used for
	/// touch hit testing. Filled in by CacheClickAreaBounds.
	/// </summary>
	private Rect mAutoClickAreaBounds;
	private float mAutoClickX = 0;
	private float mAutoClickY = 0;
	
	private Rect mTouchAreaBounds;
	
	private PrestigeDarknessOverlay mPrestigeDarknessOverlay;
	
	private BuildingManager mBuildingManager;
	
	private AdOfferManager mAdOfferManager;
	
	private Camera mGameCamera;

	
	/// <summary>
	/// Set the first time CalculateCoinReward runs, whether or not any coins were awarded.
	/// </summary>
	private bool mAwayCoinsHaveBeenCalculatedAtLeastOnce = false;

	private const float DAMAGE_NUMBER_OFFSET_Y = 50f;

	private const float HERO_SLEEP_TIME = 30f;
	
	private float mAutoClickCurTimeS;
	private float mAutoClicksPerSecond = 10f;
	private bool mAutoClickEnabled = false;
	
	private float mSwipeAutoClickCurTimeS;
	private float mSwipeAutoClicksPerSecond = 10f;
	private bool mSwipeAutoClickEnabled = false;
	/// <summary>
	/// Last in-area position of a held or dragged touch; swipe auto-clicks land here while the
	/// turbo tapper pack is active.
	/// </summary>
	private Vector3 mSwipeAutoClickWorldPosition = Vector3.zero;
	
	
	private BossManager mBossManager;
	
	#region Moonstone Drops
	
	public GameObject bossManagerPrefab;
	public GameObject moonstoneDropManagerPrefab;
	
	private MoonstoneDropManager mMoonstoneDropManager;
	
	#endregion Moonstone Drops
	
	#region Singleton References
	
	private PlayerDataManager mPlayerDataManager;
	
	private PopupManager mPopupManager;
	
	private ModalDialogManager mDialogManager;
	
	private CalloutManager mCalloutManager;
	
	private ErrorHandler mErrorHandler;
	
	#endregion Singleton References
	
	#endregion Private
	
	
	private void OnEnable()
	{
		// Subscriptions to static events are removed in OnDisable, so an instance from an unloaded
		// scene stops receiving them.
		PlayerDataManager.OnApplicationResumed += HandleApplicationResumed;
		IsoTileHandler.OnDirtLayerDestroyed += HandleDirtLayerDestroyed;
	}
	
	private void OnDisable()
	{
		PlayerDataManager.OnApplicationResumed -= HandleApplicationResumed;
		IsoTileHandler.OnDirtLayerDestroyed -= HandleDirtLayerDestroyed;
	}
	
	
	public override void Awake()
	{
		base.Awake();
		
		mPlayer = new Player();
		mPlayer.InitializeCharacter();
		
		// Planet def and data are read once here; curLayerId and completion state are then changed
		// in place through mCurPlanetData.
		mCurPlanetDef = Singleton<PlayerDataManager>.Instance.activePlanetDef;
		mCurPlanetData = mCurPlanetDef.planetData;
		
		// The object pool is created before the other prefabs are instantiated.
		Helpers.CreateInstance<ObjectPool>( objectPoolPrefab );
		// Mouse and editor clicks arrive through this UI item; touches are polled separately in
		// Update.
		dirtBlocksClickAreaUiItem.OnClick += HandleDirtBlocksClickAreaClicked;
		mGameHud = Helpers.CreateInstance<GameHud>( gameHudPrefab, GameObject.Find("Cameras").transform );
		
		mDirtTopArea = Helpers.CreateInstance<DirtTopArea>( dirtTopAreaPrefab, isoTileHandler.transform );
		
		mBigBangAnimation = Helpers.CreateInstance<BigBangAnimation>( bigBangAnimationPrefab, transform );
		mBigBangAnimation.gameObject.SetActive( false );
		
		mPrestigeDarknessOverlay = Helpers.CreateInstance<PrestigeDarknessOverlay>( prestigeDarknessOverlayPrefab );
		
		mBuildingManager = Helpers.CreateInstance<BuildingManager>( buildingManagerPrefab, transform );
		
		mAdOfferManager = Helpers.CreateInstance<AdOfferManager>( adOfferManagerPrefab, transform );
		
		mPlanetTimeline = new PlanetTimeline( mCurPlanetDef );
		
		mBossManager = Helpers.CreateInstance<BossManager>( bossManagerPrefab, transform );
		
		mMoonstoneDropManager = Helpers.CreateInstance<MoonstoneDropManager>( moonstoneDropManagerPrefab, transform );
		
		// Layer index starts from the saved progress on this planet, not from zero.
		mNextDirtLayerIndex = mCurPlanetData.curLayerId;
		
		mGameCamera = tk2dCamera.Instance.GetComponent<Camera>();
		
		// -1 means no explicit target frame rate, so a fixed 5 frames is used. Otherwise the gap
		// scales with the rate, e.g. 60 fps gives 60 / 15 = 4 frames and 30 fps gives 2.
		if( Application.targetFrameRate == -1 )
		{
			mMinNumFramesBeforeAllowingDirtHitSound = 5;
		}
		else
		{
			mMinNumFramesBeforeAllowingDirtHitSound = Application.targetFrameRate / 15;
		}
	}

	
	private void CacheClickAreaBounds()
	{
		// Two regions come from the click area: an auto-click region that runs 100 units below the
		// collider bottom and stops 150 units below its top, and a touch region that matches the
		// collider exactly.
		BoxCollider collider = dirtBlocksClickAreaUiItem.GetComponent<BoxCollider>();
		
		float boundsLeftX = dirtBlocksClickAreaUiItem.transform.position.x;
		float boundsRightX = dirtBlocksClickAreaUiItem.transform.position.x + collider.size.x;
		
		float boundsBottomY = dirtBlocksClickAreaUiItem.transform.position.y - 100f;
		
		float boundsTopY = dirtBlocksClickAreaUiItem.transform.position.y + collider.size.y - 150f;
		
		mAutoClickAreaBounds = new Rect(
			boundsLeftX,
			boundsBottomY,
			boundsRightX - boundsLeftX,
			boundsTopY - boundsBottomY
		);
		
		mTouchAreaBounds = new Rect(
			dirtBlocksClickAreaUiItem.transform.position.x,
			dirtBlocksClickAreaUiItem.transform.position.y,
			collider.size.x,
			collider.size.y
		);
		
		// Auto-click damage numbers appear near the horizontal centre, shifted 15 left. E.g. left
		// 40 and width 560 give 40 + 280 - 15 = 305, at a fixed 255 below the screen's top extent.
		mAutoClickX = mAutoClickAreaBounds.x + mAutoClickAreaBounds.width / 2f - 15f;
		mAutoClickY = Helpers.ScreenExtentsHeight - 255f;
	}
	
	
	private void LocateObjects()
	{
		mPlayerDataManager = Singleton<PlayerDataManager>.Instance;
		
		mPopupManager = Singleton<PopupManager>.Instance;
		
		mDialogManager = Singleton<ModalDialogManager>.Instance;
		
		mCalloutManager = Singleton<CalloutManager>.Instance;
		
		mErrorHandler = Singleton<ErrorHandler>.Instance;
	}
	
	
	private void Start()
	{
		Session.Log("ClickGame.Start Screen: {0} x {1}, Screen.orientation: {2}", Screen.width, Screen.height, Screen.orientation);
		
		// Singleton references must be cached before anything below reads mPlayerDataManager,
		// mPopupManager or mDialogManager.
		LocateObjects();
		
		// Both Init calls use mNextDirtLayerIndex before the AddBlockRow loop moves it up by five.
		dirtLayerLogic.Init( mNextDirtLayerIndex, mPlanetTimeline );
		dirtLayerLogic.InitNextLayer();
		
		dirtLayerLogic.gameObject.SetActive( false );
		
		// The layer UI stays hidden until the delayed action places it 40 units above the HUD's
		// scrolling lists.
		this.CallActionDelayed(
			() =>
			{
				dirtLayerLogic.gameObject.SetActive( true );
				dirtLayerLogic.transform.SetPositionY( ClickGame.Instance.gameHud.scrollingListsTopY + 40f );
			}
		);
		
		isoTileHandler.Init( mNextDirtLayerIndex, mPlanetTimeline, mDirtTopArea );
		
		for ( int i = 0; i < 5; i++ )
		{
			AddBlockRow();
		}
		
		// Resizing has to come first, because CacheClickAreaBounds reads the position this method
		// sets.
		ResizeDirtBlocksClickArea();
		
		CacheClickAreaBounds();
		
		CheckAllowEarthworms();
		
		CheckForBonusCoinsBasedOnElapsedTime();
		
		// The hero slept before the reload: the timer is set 0.1 s short of HERO_SLEEP_TIME, so
		// Update puts the hero back to sleep through the normal path, which plays the animation
		// and counts the stat again.
		if( s_HeroSleeping )
		{
			s_HeroSleeping = false;
			mTimeSinceClickS = ( HERO_SLEEP_TIME - 0.1f );
		}
		
		if( mPlayerDataManager.FlagIsSet( FlagType.PRIVACY_POLICY_ACCEPTED ) )
		{
			Helpers.CreateAppsFlyerManagerIfDoesNotExist( "Creating AppsFlyerManager from ClickGame (player previously accepted privacy policy)" );
		}
		
		
		// Start-up prompts are shown only when no popup, dialog or callout is already open.
		// Privacy acceptance comes first; beta players get either the diamond reward or a one-time
		// review prompt.
		if( !mPlayerDataManager.FlagIsSet( FlagType.PRIVACY_POLICY_ACCEPTED ) && !mPopupManager.isPopupShowing && !mDialogManager.dialogIsShowing && !mCalloutManager.calloutIsShowing )
		{
			
			PopupDataPrivacyConfirmation popupData = new PopupDataPrivacyConfirmation( UiTransitionType.None );
			
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupPrivacyConfirmation>( popupData, true, 1f );
			
		}
		else if( mPlayerDataManager.FlagIsSet( FlagType.WAS_BETA_PLAYER ) && !mPopupManager.isPopupShowing && !mDialogManager.dialogIsShowing && !mCalloutManager.calloutIsShowing )
		{
			if( !mPlayerDataManager.FlagIsSet( FlagType.BETA_DIAMONDS_GIVEN ) )
			{
				const int numDiamondsReward = 100;
				
				PopupDataBetaPlayerReward popupData = new PopupDataBetaPlayerReward( numDiamondsReward, UiTransitionType.None );
				
				Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupBetaPlayerReward>( popupData, true, 0.8f );
				
			}
			else if( !mPlayerDataManager.FlagIsSet( FlagType.ASK_FOR_REVIEW_SHOWN_BETA_PLAYER ) )
			{
				// The flag is set before the prompt, so the review request is attempted at most
				// once, however the prompt ends.
				Singleton<PlayerDataManager>.Instance.SetFlag( FlagType.ASK_FOR_REVIEW_SHOWN_BETA_PLAYER );
				
				Helpers.CheckAndShowReviewPrompt
				(
					delegate()
					{
						Constants.OpenUrlRateGame();
					}
				);
			}
		}
	}

	
	private void ResizeDirtBlocksClickArea()
	{
		// The area starts 30 units above the HUD's scrolling lists top, spans the screen width
		// less 80, and covers 80% of the height left above that point. It is then centred
		// horizontally.
		float topY = mGameHud.scrollingListsTopY + 30f;
		
		tk2dSlicedSprite sprite = dirtBlocksClickAreaUiItem.GetComponent<tk2dSlicedSprite>();
		sprite.dimensions = new Vector2( Helpers.ScreenExtentsWidth - 80f, ( Helpers.ScreenExtentsHeight - topY ) * 0.8f );
		
		
		float x = ( Helpers.ScreenExtentsWidth - sprite.dimensions.x ) / 2f;
		float y = topY;
		
		sprite.transform.SetPositionXY( x, y );
	}
	
	/// <summary>
	/// Only advances counters; the visible layer itself is prepared by
	/// dirtLayerLogic.InitNextLayer.
	/// </summary>
	private void AddBlockRow()
	{
		mNextDirtLayerIndex++;
		mBlocksCreatedThisGame++;
	}
	
	
	public void Prestige( bool giveDoubleFossils = false )
	{
		// Stays true for the rest of this instance's life; the scene reload creates a new
		// ClickGame.
		mIsChangingScenes = true;
		
		mPrestigeDarknessOverlay.FadeOut(
			delegate()
			{
				// Items still in flight are credited before prestige data is written and saved.
				mDirtTopArea.CollectAllItemsImmediately();
				
				mPlayingBigBangAnimation = true;
				mBigBangAnimation.gameObject.SetActive( true );
				mBigBangAnimation.StartAnimation( delegate(){
					
					// Everything in this callback runs only after the big bang animation finishes:
					// reset static state, apply prestige, save locally and to the cloud, then
					// reload this scene.
					s_BuyQuantityTypeIndex = 0;
					
					if( s_HeroSleeping )
					{
						s_HeroSleeping = false;
						// Clearing the sleep flag and timer here stops Start in the reloaded scene
						// from restoring the sleep state.
						mTimeSinceClickS = 0;
					}
					
					Singleton<PlayerDataManager>.Instance.Prestige( giveDoubleFossils );
					
					Singleton<PlayerDataManager>.Instance.SaveData( true );
					
					Singleton<PlayFabManager>.Instance.SaveToCloud( true );
					
					Singleton<SceneManagerFentatra>.Instance.ChangeScene( SceneType.ClickGame );
				
				});
			}
		);
		
	}
	
	public void PlayBigBangAnimationsDebug()
	{
		mBigBangAnimation.gameObject.SetActive( true );
		
		mBigBangAnimation.StartAnimation();
	}
	
	
	public void ChangePlanet( int planetDefId )
	{
		mIsChangingScenes = true;
		
		mPrestigeDarknessOverlay.FadeOut(
			delegate()
			{
				mDirtTopArea.CollectAllItemsImmediately();
				
				// The new active planet is stored before the save and reload, so the fresh scene's
				// Awake reads it as activePlanetDef.
				Singleton<PlayerDataManager>.Instance.SetActivePlanetBeforeReloadingGameScene( planetDefId );
				
				Singleton<PlayerDataManager>.Instance.SaveData( true );
				
				Singleton<SceneManagerFentatra>.Instance.ChangeScene( SceneType.ClickGame );
			}
		);
		
	}
	
	
	private void Update()
	{
		// Escape is the Android back button; it asks for confirmation only when no other popup,
		// dialog or callout is open.
		if( !mPlayingBigBangAnimation && Input.GetKeyDown( KeyCode.Escape ) )
		{
			if( !Singleton<PopupManager>.Instance.isPopupShowing && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing )
			{
		        Action yesAction = delegate(){
		            Application.Quit();
		        };
		
		        DialogDataYesNo dialogData = new DialogDataYesNo( L.Get( "DialogConfirmExitGameTitle" ), L.Get( "DialogConfirmExitGameMessage" ), null, yesAction, L.Get( "ButtonNo" ), L.Get( "ButtonYes" ), UiTransitionType.Grow );
				
				Singleton<ModalDialogManager>.Instance.ShowDialog<DialogYesNo>( "Confirm exit game (Android)", dialogData, true, 0.7f );
			}
		}

		mTimeSinceLastSaveS += Time.deltaTime;
		// The timer resets even during the big bang animation, so that save is skipped, not
		// deferred.
		if ( mTimeSinceLastSaveS >= SECONDS_BETWEEN_AUTO_GAME_SAVES )
		{
			mTimeSinceLastSaveS = 0;
			
			if( !mPlayingBigBangAnimation )
			{
				Singleton<PlayerDataManager>.Instance.SaveData();
			}
		}
		
		mOneSecondCurTimeS += Time.deltaTime;
		// Play time gets the full accumulated time, which can be slightly over a second. The click
		// and damage totals for that window are then zeroed.
		if ( mOneSecondCurTimeS >= 1f )
		{
			mPlayerDataManager.ModifyPlayTime( mOneSecondCurTimeS );
			
			if ( mClicksThisSecond > 0 )
			{
				mPlayerDataManager.ModifyStatIfLarger( GameStatType.MAX_TAPS_IN_ONE_SECOND, mClicksThisSecond );
				
				mPlayerDataManager.ModifyStat( GameStatType.TAPS, mClicksThisSecond );
                mPlayerDataManager.ModifyStat(GameStatType.CUR_GAME_TAPS, mClicksThisSecond);
			}
			if ( mDamageThisSecond > 0 )
			{
				mPlayerDataManager.ModifyStatIfLarger( GameStatType.MAX_DAMAGE_IN_ONE_SECOND, mDamageThisSecond );
				
				mPlayerDataManager.ModifyStat( GameStatType.DAMAGE_DEALT, mDamageThisSecond );
                mPlayerDataManager.ModifyStat(GameStatType.CUR_GAME_DAMAGE_DEALT, mDamageThisSecond);
			}
			
			mOneSecondCurTimeS = 0;
			mDamageThisSecond = 0;
			mClicksThisSecond = 0;
		}
		
		
		mUpdateBlockHpCurTimeS += Time.deltaTime;

		if ( mUpdateBlockHpCurTimeS >= BLOCK_HP_UPDATE_INTERVAL_SECONDS )
		{
			dirtLayerLogic.RefreshUi();

			// Subtracting the interval keeps any overshoot, so refreshes average ten a second even
			// at uneven frame times.
			mUpdateBlockHpCurTimeS -= BLOCK_HP_UPDATE_INTERVAL_SECONDS;
		}

		
		mCurSleepClickResetTimerS += Time.deltaTime;
		if ( mCurSleepClickResetTimerS >= SLEEP_CLICKS_REFILL_TIMER_DURATION )
		{
			mCurSleepClickResetTimerS = 0;
			mSleepClicksRemaining = BASE_NUM_ALLOWED_SLEEP_CLICKS;
			
			// The turbo tapper pack raises the wake-up tap count from 2 to 5.
			if( mPlayerDataManager.turboTapperPackPurchased )
			{
				mSleepClicksRemaining += 3;
			}
		}

		// The sleep timer stops while the hero sleeps; taps reset it in ProcessRealClickOrTouch.
		// The damage-multiplier trigger lets stats that depend on sleep recompute.
		if ( !s_HeroSleeping )
		{
			mTimeSinceClickS += Time.deltaTime;
			if (  mTimeSinceClickS >= HERO_SLEEP_TIME )
			{
				mDirtTopArea.hero.PlaySleepAnimation();
				
				s_HeroSleeping = true;
				
				Singleton<PlayerDataManager>.Instance.ModifyStat( GameStatType.NUM_TIMES_PROSPECTOR_FELL_ASLEEP, 1f );
				mPlayer.TriggerDiggerDamageMultiplierModified();
			}
		}
		
        int touchCount = Input.touchCount;
		int numRealTouches = 0;
		
		for (int i = 0; i < touchCount; i++)
		{
		    // If any overlay or error is showing, touch processing stops for this frame, and the
		    // swipe auto-click turns off so it cannot fire behind the overlay.
		    bool playerClickedMenuButton = ( mPopupManager.isPopupShowing || mDialogManager.dialogIsShowing || mCalloutManager.calloutIsShowing || mErrorHandler.errorOccurred );
			
			if( playerClickedMenuButton )
			{
				if( mPlayerDataManager.turboTapperPackPurchased )
				{
					mSwipeAutoClickEnabled = false;
				}
				
				break;
			}
			
			Touch touch = Input.GetTouch( i );
		    
			// Only a new touch counts as a real tap. With the turbo tapper pack, a held or dragged
			// touch inside the area keeps the swipe auto-click alive and moves its target.
			if ( touch.phase == TouchPhase.Began )
			{
                Vector3 worldPosition = mGameCamera.ScreenToWorldPoint( touch.position );
				
                if (mTouchAreaBounds.Contains(worldPosition))
                {
					ProcessRealClickOrTouch( worldPosition, (int)mPlayer.ReadStat( PlayerStatType.NumTapsPerActualTap ) );
					
					numRealTouches++;
					
					if( mPlayerDataManager.turboTapperPackPurchased )
					{
						mSwipeAutoClickEnabled = true;
					}
                }
            }
			else if( mPlayerDataManager.turboTapperPackPurchased )
			{
				if( touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary )
				{
					Vector3 worldPosition = mGameCamera.ScreenToWorldPoint( touch.position );
					
					if( mTouchAreaBounds.Contains( worldPosition ) )
					{
						numRealTouches++;
						mSwipeAutoClickWorldPosition = worldPosition;
					}
				}
			}
		}
		
		
		// Swipe auto-clicking ends as soon as no touch is inside the area.
		if( mPlayerDataManager.turboTapperPackPurchased )
		{
			if( touchCount == 0 || numRealTouches == 0 )
			{
				if( mSwipeAutoClickEnabled )
				{
					mSwipeAutoClickEnabled = false;
				}
			}
		}
		
		
		// No passive damage lands while a layer is being destroyed, and pending instant kills wait
		// too. When not digging fast, the top area's sorting orders are refreshed instead.
		if ( !isoTileHandler.dirtLayerBeingDestroyed )
		{
			if ( !mCurPlanetData.currentlyComplete )
			{
				if ( mNumInstantKillLayersPending > 0 )
				{
					ApplyInstantKillLayer();
					
					mNumInstantKillLayersPending--;
				}
				else
				{
					// Passive damage is DPS scaled by frame time. E.g. 50 DPS at a 0.02 s frame
					// deals 1.0.
					DamageBlock( mPlayer.dps * Time.deltaTime );
				}
				
				mTimeToDestroyLayer += Time.deltaTime;
			}
		}
		else
		{
			if ( !isoTileHandler.diggingFast )
			{
				mDirtTopArea.UpdateSortingOrders();
			}
		}
		
		HandleAutoClicking();
	}
	
	
	public bool heroSleeping
	{
		get { return s_HeroSleeping; }
	}
	
	
	/// <summary>
	/// Both auto-click timers count down and add one interval when they reach zero, so leftover
	/// time carries over. They fire at most once per frame; at 10 per second the interval is 0.1 s.
	/// </summary>
	private void HandleAutoClicking()
	{
        if (mAutoClickEnabled)
        {
            if ( !mCurPlanetData.currentlyComplete )
            {
                mAutoClickCurTimeS -= Time.deltaTime;
				
                if ( mAutoClickCurTimeS <= 0f )
                {
                    mAutoClickCurTimeS += ( 1f / mAutoClicksPerSecond );
					
                    HandleClick( true, Vector3.zero );
					
					// Extra taps from NumTapsPerActualTap are silent, e.g. a stat of 3 gives one
					// click with sound and two without.
					int numClicksPerActualTap = (int)mPlayer.ReadStat( PlayerStatType.NumTapsPerActualTap );
					
					if( numClicksPerActualTap > 1 )
					{
						for( int i = 1; i < numClicksPerActualTap; i++ )
						{
							HandleClick( true, Vector3.zero, false );
						}
					}
                }
            }
        }
		
		
		if( mPlayerDataManager.turboTapperPackPurchased && mSwipeAutoClickEnabled && !mCurPlanetData.currentlyComplete )
		{
			mSwipeAutoClickCurTimeS -= Time.deltaTime;
			
			if( mSwipeAutoClickCurTimeS <= 0 )
			{
				mSwipeAutoClickCurTimeS += ( 1f / mSwipeAutoClicksPerSecond );
				
				ProcessRealClickOrTouch( mSwipeAutoClickWorldPosition, (int)mPlayer.ReadStat( PlayerStatType.NumTapsPerActualTap ) );
			}
		}
	}
	
	
	/// <summary>
	/// Ignored on a completed planet. Resets the timer to one full interval and fires one
	/// auto-click immediately, whatever value enable has.
	/// </summary>
	public void EnableAutoClick( bool enable, int autoClicksPerSecond = 10 )
	{
		if ( mCurPlanetData.currentlyComplete )
		{
			return;
		}
		
	    mAutoClickEnabled = enable;
		
	    mAutoClicksPerSecond = autoClicksPerSecond;
		
	    mAutoClickCurTimeS = 1f / mAutoClicksPerSecond;
		
	    HandleClick( true, Vector3.zero );
	}
	
	public void CreateItemDrops( ItemDropType itemDropType, double value = 0, int maxDrops = -1 )
	{
		mDirtTopArea.CreateItemDrops( itemDropType, value, maxDrops );
	}
	
	public void CreateItemDrops( ItemDropType itemDropType, double value, Vector3 spawnPosition, bool sendTowardsCenterOfDirtTopArea )
	{
		mDirtTopArea.CreateItemDrops( itemDropType, value, spawnPosition, sendTowardsCenterOfDirtTopArea, -1 );
	}
	
	/// <summary>
	/// Returns true only when this damage breaks the current layer. Damage of zero or less, and any
	/// damage during layer destruction, the big bang or an error, is dropped without being counted.
	/// </summary>
	private bool DamageBlock( double damage )
	{
		if ( damage <= 0 || isoTileHandler.dirtLayerBeingDestroyed || mPlayingBigBangAnimation || mErrorHandler.errorOccurred )
		{
			return false;
		}
		
		mDamageThisSecond += damage;
		
		if( dirtLayerLogic.TakeDamage( damage ) )
		{
			if( !dirtLayerLogic.isCoreSample )
			{
				// Slower layers drop more coins: E.g. 2.5 s gives Lerp(2, 8, 0.5) = 5 drops.
				// Mathf.Lerp clamps, so 5 s or more gives 8 and an instant break gives 2.
				int numMoneyDrops = (int)( Mathf.Lerp( MIN_COIN_DROPS, MAX_COIN_DROPS, ( mTimeToDestroyLayer / LAYER_DESTROY_TIME_FOR_MAX_COIN_DROPS ) ) );
				
				if ( numMoneyDrops < 1 )
				{
					numMoneyDrops = 1;
				}
				
				CreateItemDrops( ItemDropType.COIN, dirtLayerLogic.money, numMoneyDrops );
			}
			
			if ( dirtLayerLogic.dropsFossils )
			{
				CreateItemDrops( ItemDropType.PENDING_FOSSIL, dirtLayerLogic.fossils, MAX_FOSSIL_DROPS );
			}
			
			if ( dirtLayerLogic.dropsCoreSamples )
			{
				CreateItemDrops( ItemDropType.CORE_SAMPLE, dirtLayerLogic.coreSamples );
				
	            // The core sample comic popup is queued through CallActionDelayed, not shown in
	            // the same frame as the drops.
	            this.CallActionDelayed(
		            delegate()
		            {
		                Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupCoreSampleComic>( new PopupDataCoreSampleComic( UiTransitionType.None ), true, 0.5f, 0f );
		            }
				);
			}
			
			if ( mBossManager.allowRubies && mBossManager.dirtShouldDropRuby )
			{
				double numRubies = mPlayer.ReadStat( PlayerStatType.RubyDropNumRubies );
				
				CreateItemDrops( ItemDropType.RUBY, numRubies );
			}
			
			if ( mMoonstoneDropManager.allowMoonstones && mMoonstoneDropManager.dirtShouldDropMoonstone )
			{
				// The first moonstone drop permanently unlocks the lunar store button.
				if( !mPlayerDataManager.FlagIsSet( FlagType.SHOW_LUNAR_STORE ) )
				{
					mPlayerDataManager.SetFlag( FlagType.SHOW_LUNAR_STORE );
					
					mGameHud.ShowLunarStoreButton();
				}
				
				double numMoonstones = mPlayer.ReadStat( PlayerStatType.MoonstoneDropNumMoonstones );
				
				CreateItemDrops( ItemDropType.MOONSTONE, numMoonstones );
			}
			
			
			if ( dirtLayerLogic.isObsidian )
			{
				mPlayerDataManager.ModifyStat( GameStatType.OBSIDIAN_LAYERS_DESTROYED, 1f );
				
                mPlayerDataManager.ModifyStat(GameStatType.CUR_GAME_OBSIDIAN_LAYERS_DESTROYED, 1.0);
			}
			else if( dirtLayerLogic.isCoreSample )
			{
				// Marking the planet complete stops further damage paths: ProcessRealClickOrTouch,
				// auto-clicking, passive damage and instant kills all check currentlyComplete.
				mCurPlanetData.currentlyComplete = true;
				mCurPlanetData.numTimesCompleted ++;
				
				Singleton<PlayerDataManager>.Instance.ModifyStat( GameStatType.NUM_TIMES_PLANET_COMPLETED, 1 );
				
				switch ( mCurPlanetDef.defId )
				{
					case 0:
						Singleton<PlayerDataManager>.Instance.ModifyStat( GameStatType.NUM_TIMES_PLANET_0_COMPLETED, 1f );
						break;
					
					case 1:
						Singleton<PlayerDataManager>.Instance.ModifyStat( GameStatType.NUM_TIMES_PLANET_1_COMPLETED, 1f );
						break;
					
					default:
						break;
				}
				
				if( Constants.LOG_ANALYTICS )
				{
					Singleton<AnalyticsManager>.Instance.LogPlanetComplete( mCurPlanetDef );
					
					if( mCurPlanetData.numTimesCompleted == 1 )
					{
						Singleton<AnalyticsManager>.Instance.LogPlanetCompleteFirstTime( mCurPlanetDef );
					}
				}
				
				Session.Log( "Player destroyed the core sample layer on planet {0} ({1}), this planet has been completed {2} times", mCurPlanetDef.defId, mCurPlanetDef.planetName, mCurPlanetData.numTimesCompleted );
				
				
	            dirtLayerLogic.HideHpBar();
				
				
				if( OnPlanetCompleted != null )
				{
					OnPlanetCompleted.Invoke( mCurPlanetDef );
				}
			}
			else
			{
				mPlayerDataManager.ModifyStat( GameStatType.NORMAL_GROUND_LAYERS_DESTROYED, 1f );
				
                mPlayerDataManager.ModifyStat(GameStatType.CUR_GAME_NORMAL_GROUND_LAYERS_DESTROYED, 1.0);
			}
			
			
			mPlayerDataManager.ModifyStat( GameStatType.TOTAL_GROUND_LAYERS_DESTROYED, 1f );
            mPlayerDataManager.ModifyStat(GameStatType.CUR_GAME_TOTAL_GROUND_LAYERS_DESTROYED, 1.0);
			
			// curLayerId advances before DestroyBlockLayer runs, so OnDirtLayerDestroyed later
			// reports the already-advanced id.
			mCurPlanetData.curLayerId ++;
			
			if ( !mAllowEarthworms )
			{
				CheckAllowEarthworms();
			}
			
			// Measured with the time spent on the layer that just broke, before it resets below.
			bool digFast = ( mTimeToDestroyLayer < FAST_DIG_THRESHOLD_SECONDS );
			
			isoTileHandler.DestroyBlockLayer( digFast );
			
			if ( !mPlayingBigBangAnimation )
			{
				if ( dirtLayerLogic.isObsidian )
				{
					SoundEffect.Play( "layer_destroyed_obsidian" );
				}
				else if( dirtLayerLogic.isCoreSample )
				{
					SoundEffect.Play( "layer_destroyed_dirt" );
				}
				else
				{
					if ( digFast )
					{
						SoundEffect.Play( "layer_destroyed_dirt", 0.4f );
					}
					else
					{
						SoundEffect.Play( "layer_destroyed_dirt" );
					}
				}
			}
			
			mDirtTopArea.LayerDestroyed();
			
			mTimeToDestroyLayer = 0f;
			
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Once allowed, earthworms stay on for this instance. Planets with defId above 0 always allow
	/// them. Planet 0 allows them after a prestige (stat above 0.9), or at layer 10 or deeper
	/// before any prestige (stat below 0.01).
	/// </summary>
	private void CheckAllowEarthworms()
	{
		if( !mAllowEarthworms )
		{
			bool allowLogic = false;
			
			if( mCurPlanetDef.defId > 0 )
			{
				allowLogic = true;
			}
			else if( mCurPlanetDef.defId == 0 )
			{
				if( Singleton<PlayerDataManager>.Instance.ReadStat( GameStatType.NUM_TIMES_PRESTIGED ) > 0.9 )
				{
					allowLogic = true;
				}
				else if( mCurPlanetData.curLayerId >= MAX_FOSSIL_DROPS && Singleton<PlayerDataManager>.Instance.ReadStat( GameStatType.NUM_TIMES_PRESTIGED ) < 0.01 )
				{
					allowLogic = true;
				}
			}
			
			if( allowLogic )
			{
				mAllowEarthworms = true;
				
			    mDirtTopArea.SetAllowEarthworms();
			}
		}
	}
	
	
    /// <summary>
    /// Runs when IsoTileHandler reports the destruction finished: it notifies listeners, then
    /// advances counters and prepares the next layer's data.
    /// </summary>
    private void DestroyActiveBlock()
    {
		if ( OnDirtLayerDestroyed != null )
		{
			OnDirtLayerDestroyed( mCurPlanetData.curLayerId );
		}
		
        HandleRowDestroyed();
    }

    private void HandleRowDestroyed()
    {
        AddBlockRow();
        dirtLayerLogic.InitNextLayer();
    }


    private void HandleDirtBlocksClickAreaClicked()
    {
        // Mouse clicks are converted with the screen camera, while touches in Update use
        // mGameCamera.
        Vector3 worldPosition = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint( Input.mousePosition );
		
		ProcessRealClickOrTouch( worldPosition, (int)mPlayer.ReadStat( PlayerStatType.NumTapsPerActualTap ) );
    }
	
	
	/// <summary>
	/// Ignored on a completed planet. While the hero sleeps, each tap uses up one wake-up tap, and
	/// the hero wakes when none are left. The tap's damage still lands either way.
	/// </summary>
	private void ProcessRealClickOrTouch( Vector3 clickWorldPosition, int numClicksToDo = 1 )
	{
        if ( mCurPlanetData.currentlyComplete )
        {
            return;
        }
		
		if( s_HeroSleeping )
		{
			mSleepClicksRemaining--;
			
			if ( mSleepClicksRemaining <= 0 )
			{
				mDirtTopArea.hero.PlayDigAnimation();
				
				mTimeSinceClickS = 0;
				
				s_HeroSleeping = false;
				
				mPlayer.TriggerDiggerDamageMultiplierModified();
			}
		}
		else
		{
			mDirtTopArea.hero.PlayDigAnimation();
			
			mTimeSinceClickS = 0;
		}
		
		HandleClick( false, clickWorldPosition );
		
		if( numClicksToDo > 1 )
		{
			for( int i = 1; i < numClicksToDo; i++ )
			{
				HandleClick( false, clickWorldPosition, false );
			}
		}
	}
	
	
	private void HandleApplicationResumed( float elapsedTimeS, DateTime curDateTime )
	{
		// Time spent suspended counts toward falling asleep, and is also offered as offline
		// earnings.
		mTimeSinceClickS += elapsedTimeS;
		
		CalculateCoinReward( elapsedTimeS );
	}

	private void HandleDirtLayerDestroyed()
	{
		DestroyActiveBlock();
	}
	
	
	private void CheckForBonusCoinsBasedOnElapsedTime()
	{
		float secondsElapsed = mPlayerDataManager.secondsElapsedWhileGameClosed;
		
		Session.Log( "ClickGame.CheckForBonusCoinsBasedOnElapsedTime: game was closed for {0} seconds", secondsElapsed );
		
		CalculateCoinReward( secondsElapsed );
	}


	public bool awayCoinsHaveBeenCalculatedAtLeastOnce
	{
		get { return mAwayCoinsHaveBeenCalculatedAtLeastOnce; }
	}


	/// <summary>
	/// With no coins pending, an award needs at least 120 s away, DPS above 0.1 and a layer that is
	/// not a core sample. If coins are already pending, those checks are skipped, so short absences
	/// still add to the pending amount.
	/// </summary>
	private void CalculateCoinReward( float elapsedSeconds )
	{
		Session.Log( "CalculateCoinReward elapsedSeconds: {0:0.00}, DateTime.UtcNow: {1}", elapsedSeconds, DateTime.UtcNow );
		
		mAwayCoinsHaveBeenCalculatedAtLeastOnce = true;
		
		if( mPlayerDataManager.pendingAwayCoins < 0.1 )
		{
			if( elapsedSeconds < MIN_SECONDS_FOR_COIN_BONUS_WHILE_AWAY )
			{
				return;
			}
			
			if( mPlayer.dps <= 0.1 )
			{
				return;
			}
			
			if( dirtLayerLogic.isCoreSample )
			{
				return;
			}
		}
		
		
		
		// A negative elapsed time, e.g. from a clock set backwards, adds nothing.
		if ( elapsedSeconds < 0 )
		{
			Session.Log( "ClickGame.CalculateCoinReward - Player set their clock back, elapsed seconds: {0}, not adding any pending away coins", elapsedSeconds );
			
			return;
		}
		
		double awayCoins = CalculateCoinsEarnedFromTimePeriod( elapsedSeconds );
        // E.g. 1000 estimated coins with a 1.5 away multiplier gives 1500 pending.
        double awayCoinsWithMultiplier = Math.Round(awayCoins * player.awayMoneyMultiplier);
		
		if( awayCoinsWithMultiplier < 0.1 && Singleton<PlayerDataManager>.Instance.pendingAwayCoins < 0.1 )
		{
			return;
		}
		

        mPlayerDataManager.AddPendingAwayCoins(awayCoinsWithMultiplier);
		

		// The collect button is shown unless the away-coins popup is already open.
		if ( !mGameHud.awayCoinsPopupShowing )
		{
			mGameHud.ShowPendingCoinsAwardButton( true );
		}
	}
	
	
	/// <summary>
	/// Same estimate as CalculateCoinsEarnedFromTimePeriod, except that DPS below 0.1 is replaced
	/// by 5. E.g. 100 HP at DPS 0 takes 100 / 5 + 0.8 = 20.8 s per layer.
	/// </summary>
	public double CalculateCoinsEarnedFromTimePeriodWithMinDpsForBossRewards( double seconds )
	{
		double hpPerLayer = dirtLayerLogic.maxHpRawValueNoObsidianOrFinalLayerInAreaMultipliers;
		
		double moneyPerLayer = dirtLayerLogic.moneyRawValueNoObsidianOrFinalLayerInAreaMultipliers;
		
		double dps = mPlayer.dps;
		if( dps < 0.1 )
		{
			dps = 5;
		}
		
		double timePerLayer = ( hpPerLayer / dps ) + 0.8f;
		
		double numLayers = seconds / timePerLayer;
		
		double rewardInCoins = Math.Round( numLayers * moneyPerLayer );
		
		return rewardInCoins;
	}
	
	
	/// <summary>
	/// Estimates coins from layers cleared at current DPS, using base HP and money without obsidian
	/// or final-layer multipliers, plus 0.8 s per layer. E.g. 100 HP at 50 DPS is 2.8 s per layer,
	/// so 280 s clears 100 layers; at 3 coins a layer that is 300.
	/// </summary>
	public double CalculateCoinsEarnedFromTimePeriod( double seconds )
	{
		double hpPerLayer = dirtLayerLogic.maxHpRawValueNoObsidianOrFinalLayerInAreaMultipliers;

		double moneyPerLayer = dirtLayerLogic.moneyRawValueNoObsidianOrFinalLayerInAreaMultipliers;
		
		double dps = mPlayer.dps;
		
		double timePerLayer = ( hpPerLayer / dps ) + 0.8f;
		
		double numLayers = seconds / timePerLayer;
		
		double rewardInCoins = Math.Round( numLayers * moneyPerLayer );
		
		return rewardInCoins;
	}
	
	
	/// <summary>
	/// Each call counts as one tap for stats, rolls its own critical chance, and shows a damage
	/// number. Auto-clicks put the number at the cached auto-click spot, not at worldPosition.
	/// </summary>
	private void HandleClick( bool isAutoClick, Vector3 worldPosition, bool playSound = true )
	{
		if ( mErrorHandler.errorOccurred )
		{
			return;
		}
		
		mClicksThisSecond ++;
		
		if ( playSound && Time.frameCount >= ( mFrameCountWhenClickSoundLastPlayed + mMinNumFramesBeforeAllowingDirtHitSound ) )
		{
			SoundEffect.Play( "dirt_hit_1" );
			
			mFrameCountWhenClickSoundLastPlayed = Time.frameCount;
		}
		
		bool clickWasCrit = Helpers.ChanceRoll( mPlayer.ReadStat( PlayerStatType.CriticalChance ) );
		
		float x = 0;
		float y = 0;
		
		if( isAutoClick )
		{
			x = mAutoClickX;
			y = mAutoClickY;
		}
		else
		{
			x = worldPosition.x;
			y = worldPosition.y;
		}
		
		// While a layer is being destroyed the damage number is still shown, but no damage is
		// applied.
		if( isoTileHandler.dirtLayerBeingDestroyed )
		{
			DamageNumber dmgNumber = damageNumberPrefab.Spawn<DamageNumber>( numberLabelsParent );
			
			dmgNumber.Init( clickWasCrit ? mPlayer.criticalClickDamage : mPlayer.clickDamage, x, y + DAMAGE_NUMBER_OFFSET_Y, clickWasCrit );
			
			return;
		}
		
		if ( clickWasCrit )
		{
			DamageBlock( mPlayer.criticalClickDamage );
			
			DamageNumber dmgNumber = damageNumberPrefab.Spawn<DamageNumber>( numberLabelsParent );
			
			dmgNumber.Init( mPlayer.criticalClickDamage, x, y + DAMAGE_NUMBER_OFFSET_Y, true );
		}
		else
		{
			DamageBlock( mPlayer.clickDamage );
			
			DamageNumber dmgNumber = damageNumberPrefab.Spawn<DamageNumber>( numberLabelsParent );
			
			dmgNumber.Init( mPlayer.clickDamage, x, y + DAMAGE_NUMBER_OFFSET_Y, false );
		}

        dirtLayerLogic.RefreshUi();
	}
	
	
	public Player player
	{
		get { return mPlayer; }
	}
	
	public GameHud gameHud
	{
		get { return mGameHud; }
	}
	
	public BuildingManager buildingManager
	{
		get { return mBuildingManager; }
	}
	
	public AdOfferManager adOfferManager
	{
		get { return mAdOfferManager; }
	}
	
	public PlanetTimeline planetTimeline
	{
		get { return mPlanetTimeline; }
	}
	
	public BossManager bossManager
	{
		get { return mBossManager; }
	}

	public int curLayerId
	{
		get { return mCurPlanetData.curLayerId; }
	}


	/// <summary>
	/// Cycles 1, 10, 25, 100, then -1 for max. E.g. from index 4 the next call wraps to index 0 and
	/// returns 1.
	/// </summary>
	public int buyQuantityAmount
	{
		get { return mBuyQuantityTypes[ s_BuyQuantityTypeIndex ]; }
	}


	public int IncrementBuyQuantityType()
	{
		s_BuyQuantityTypeIndex++;
		if ( s_BuyQuantityTypeIndex >= mBuyQuantityTypes.Count )
		{
			s_BuyQuantityTypeIndex = 0;
		}

		if ( OnBuyQuantityModified != null )
		{
			OnBuyQuantityModified( buyQuantityAmount );
		}

		return buyQuantityAmount;
	}
	
	
	/// <summary>
	/// Instant kills requested during a layer's destruction are counted and applied by Update, one
	/// per frame, after it ends.
	/// </summary>
	public void InstantKillLayer()
	{
		if ( isoTileHandler.dirtLayerBeingDestroyed )
		{
			mNumInstantKillLayersPending++;
		}
		else
		{
			ApplyInstantKillLayer();
		}
	}
	
	private void ApplyInstantKillLayer()
	{
		if ( mCurPlanetData.currentlyComplete )
		{
			return;
		}
		
		SoundEffect.Play("dirt_hit_1");
		
		// Damage is one more than the layer's maxHp. The number appears at the auto-click spot in
		// critical style.
		double damage = ( dirtLayerLogic.maxHp + 1 );
		
		DamageBlock( damage );
		
		DamageNumber dmgNumber = damageNumberPrefab.Spawn<DamageNumber>( numberLabelsParent );
		
		dmgNumber.Init( damage, mAutoClickX, mAutoClickY + DAMAGE_NUMBER_OFFSET_Y, true );
	}
	
	public bool isChangingScenes
	{
		get { return mIsChangingScenes; }
	}

	
	#region Destroy/OnDestroy
    private void OnDestroy()
    {
    }
	#endregion Destroy/OnDestroy

}
