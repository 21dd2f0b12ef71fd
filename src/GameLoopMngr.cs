/*
 * Runs the app's startup and then drives screen changes as a per-frame state machine held in
 * updateScreenDelegate. Awake brings up services, managers and saved game data, and Update then
 * calls whichever state method is current. The startup wait counts down the splash timer. After
 * that, each switch passes through the cleanup, load, loading-screen and run states, and goes back
 * through unload when SwitchScreen names a different screen. A screen is an empty GameObject given
 * a component whose type name is the screen name, and ReloadScreen forces the same screen to be
 * rebuilt.
 */
using UnityEngine;
using SimpleDebug = DUtil;

public class GameLoopMngr : MonoBehaviour
{
	private delegate void UpdateDelegate();

	public GameObject m_loadingScreenMngr;
	/// <summary>
	/// Set in Awake and exposed as Instance, so it is null until this Awake has run.
	/// </summary>
	static private GameLoopMngr m_instance;
	private	GameObject		m_screenController;
	private	string			m_currScreenName;
	private	string			m_nextScreenName;
	private	float			m_loadingProgress;
	private	float			m_timer;
	private	bool			m_bLoaded;

	/// <summary>
	/// Holds the current state method; each state replaces it to hand control to the next state on
	/// the following frame.
	/// </summary>
	private UpdateDelegate updateScreenDelegate;

	public bool Loaded
	{
		get { return m_bLoaded; }
	}

	static public GameLoopMngr Instance
	{
		get { return m_instance; }
	}

	public bool SkiptoStadiumSelect { get; set; }
	
	/// <summary>
	/// When the app is paused, a positive value stored under this key drops to 0; a missing key
	/// reads as -1 and stays unset.
	/// </summary>
	protected void OnApplicationPause(bool p_bPaused)
	{
		if(p_bPaused)
		{
			if(PlayerPrefs.GetInt("OpenOnStartUpEventsOverlay", -1) > 0)
			{
				PlayerPrefs.SetInt("OpenOnStartUpEventsOverlay", 0);
			}
		}
	}

	protected void Awake()
	{
		Utilities.SetPreferredQuality();
		SkiptoStadiumSelect = false;
		Time.timeScale = 1f;
		SimpleDebug.EnableDebug(false);
		Utilities.CreateSaveDataFolder();

		// Game Services
		GameServiceHelper.Activate();
		
		// CYVERAServer
		CYVERAServer.SetDebugServer(false);
		CYVERAServer.StartServer();
		OneSignalListener.Initialize();

		// Initialize Facebook manager
		if( Utilities.CheckForInternet() )
		{
			CYVERAFacebookMngr.Instance().Init();
		}

		// Initialize Push Notification
		CYVERAPushNotification.Init();

		m_loadingScreenMngr.SetActive( true );
		m_instance = this;

		m_currScreenName	= string.Empty;
		m_nextScreenName	= string.Empty;
		m_loadingProgress	= 1.0f;
		// Starting at the full duration makes the first UpdateWaitStartup frame take the splash
		// branch exactly once.
		m_timer				= Constants.SPLASHSCREEN_TIMER;

		// Load

		updateScreenDelegate = UpdateWaitStartup;

		MonoManager< ImageRefMngr >.Create( transform );
		MonoManager< SfxMngr >.Create( transform );
		MonoManager< DownloadMngr >.Create( transform );
		BaseCanvas< LoadingOverlay >.Create( transform );

		card.Database.Instance().LoadData();

		challenge.Database.Create();
		challenge.Database.Instance().Reset();
		challenge.Database.Instance().LoadData();
		challenge.Database.Instance().LoadActiveChallenges();
		challenge.Database.Instance().LoadWeeklyDescriptions();
		challenge.Database.Instance().SaveActiveChallenges();

		// Debug
		challenge.Database.Instance().DebugCheckWeekChallengeData();

		LoadGameData();

		// On first run, stadium 1 is written with true and stadiums 2 to 6 with false, each at
		// game 1 with zero score, distance and stars, and then both saves are written.
		if( SaveMngr.Instance.IsFirstRun() )
		{
			// set Stadium 1, level 1, first level		
			SaveMngr.Instance.SetStadium( 1, 1, 0, 0, 0, true );
			SaveMngr.Instance.SetStadium( 2, 1, 0, 0, 0, false );
			SaveMngr.Instance.SetStadium( 3, 1, 0, 0, 0, false );
			SaveMngr.Instance.SetStadium( 4, 1, 0, 0, 0, false );
			SaveMngr.Instance.SetStadium( 5, 1, 0, 0, 0, false );
			SaveMngr.Instance.SetStadium( 6, 1, 0, 0, 0, false );
			SaveMngr.Instance.SetFirstRun( false );
			SaveMngr.Instance.SavePlayerData();
			SaveMngr.Instance.SaveProgress();
		}

		NonMonoManager< ScoreMngr >.Create();
		NonMonoManager< GameMngr >.Create();
		NonMonoManager< PlayerDataMngr >.Create();

		Profile.SetGameMode( GameMode.Standby );

		// Analytics session, Flurry session restarted periodically
		Analytics.StartSession();
		// The first restart comes after 60 seconds and the rest every 120 seconds, with
		// RestartFlurry looked up by name.
		InvokeRepeating( "RestartFlurry", 60f, 120f );

		// Force ShopIAPMngr to start
		MonoManager< ShopIAPMngr >.Create( null );
		MonoManager< AdsMngr >.Create( null );
	}

	public void OnDestroy()
	{
		// Destroys the three non-MonoBehaviour managers created in Awake.
		NonMonoManager<ScoreMngr>.Instance.Destroy();
		NonMonoManager<GameMngr>.Instance.Destroy();
		NonMonoManager<PlayerDataMngr>.Instance.Destroy();
	}

	private void RestartFlurry()
	{
		FlurryManager.instance.RestartSession();
	}

	protected void Update()
	{
		CYVERAPushNotification.Update();

		if( updateScreenDelegate != null )
		{
			updateScreenDelegate();
		}
	}

	private void UpdateWaitStartup()
	{
		if( "".Length > 0 )
		{
			SwitchScreen( "" );
			Profile.SetGameMode( GameMode.SinglePlayer );

			updateScreenDelegate = UpdateScreenCleanup;
		}
		else
		{
			// The splash runs only on the first frame, while the timer is still full. SwitchScreen
			// here only sets the sky background, and the name it stores is replaced by
			// GameDataLoader before any load state reads it.
			if( m_timer >= Constants.SPLASHSCREEN_TIMER )
			{
				SwitchScreen( "SplashScreenLoader" );
				LoadingScreenMngr.Instance.FadeOutCyveraLogo();
				LoadingScreenMngr.Instance.FadeInRaltaraLogo();
				LoadingScreenMngr.Instance.DelayedFadeOutRaltaraLogo();
			}

			m_timer -= Time.deltaTime;

			if( m_timer <= 0.0f )
			{
				// Progress is set to full so that GameDataLoader passes the loading-screen state
				// at once, with Loaded set and the loading screen hidden.
				Instance.SetLoadingProgress( 1.0f );
				SwitchScreen( "GameDataLoader" );
				updateScreenDelegate = UpdateScreenCleanup;
			}
		}
	}

	private void UpdateScreenCleanup()
	{
		// Cleanup takes a frame of its own between unloading one screen and creating the next.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		updateScreenDelegate = UpdateScreenLoad;
	}

	private void UpdateScreenLoad()
	{
		m_screenController = new GameObject(m_nextScreenName);
		// AddComponent by type name returns null when no such component type exists, so a bad name
		// leaves an empty GameObject and only logs an error.
		if(m_screenController.AddComponent(m_nextScreenName) == null)
		{
			Debug.LogError(m_nextScreenName + " not found.");
		}

		m_currScreenName = m_nextScreenName;
		updateScreenDelegate = UpdateScreenLoadingScreen;
	}

	private void UpdateScreenLoadingScreen()
	{
		// Stays in this state until a screen raises progress to 1 through SetLoadingProgress;
		// GameDataLoader alone goes on to the run state without setting Loaded or hiding the
		// loading screen.
		if( m_loadingProgress >= 1.0f )
		{
			m_bLoaded = true;
			updateScreenDelegate = UpdateScreenRun;
			LoadingScreenMngr.Instance.SetActive( false );
		}
		else
		{
			// GameDataLoader does not load any asset
			if( m_currScreenName.CompareTo( "GameDataLoader" ) == 0 )
			{
				updateScreenDelegate = UpdateScreenRun;
			}
		}
	}

	private void UpdateScreenRun()
	{
		// A SwitchScreen call with a new name, or ReloadScreen clearing the current name, makes
		// the names differ and starts the unload.
		if(m_currScreenName != m_nextScreenName)
		{
			updateScreenDelegate = UpdateScreenUnload;
		}
	}

	private void UpdateScreenUnload()
	{
		if(m_screenController != null)
		{
			Destroy(m_screenController);
			m_screenController = null;
		}

		m_currScreenName = string.Empty;
		updateScreenDelegate = UpdateScreenCleanup;
	}

	public void LoadGameData()
	{
		SaveMngr.Instance.Load();
		LevelRewardMngr.Instance.LoadLevelRewardData();
		StadiumDataMngr.Instance.Load();

		card.Database.Instance().LoadPacks();
		boost.Database.Instance().LoadData();
		challenge.Database.Instance().LoadData();

		// Load Saved Cards and Boosts
		SaveMngr.Instance.LoadStadiumData();
		boost.Database.Instance().LoadSavedBooster();
		card.Database.Instance().LoadSavedCard();
	}

	public void SetLoadingProgress( float p_amount )
	{
		m_loadingProgress = p_amount;
	}

	public void SwitchScreen(string p_newScreen)
	{
		// Only the target name is set here; the actual change happens over the next frames through
		// the run, unload, cleanup and load states.
		m_bLoaded = false;
		
		//p_newScreen contains "SplashScreenLoader", so, for splash screen
		if( p_newScreen != "SplashScreenLoader" )
		{
			LoadingScreenMngr.Instance.SetActive( true );
			LoadingScreenMngr.Instance.SetSkyBackground( false );
		}
		else
		{
			LoadingScreenMngr.Instance.SetSkyBackground( true );
		}
			
		m_nextScreenName = p_newScreen;
	}
	
	public void ReloadScreen()
	{
		m_bLoaded = false;
		LoadingScreenMngr.Instance.SetActive( true );
		
		LoadGameData();
	    
		// Clearing the current name makes it differ from the unchanged next name, so the run state
		// unloads and then recreates the same screen.
		m_currScreenName = string.Empty;
	}
}
