/*
 * Makes a single persistent object the shared access point for game services. On Awake it finds
 * scene components or adds missing ones, builds the resource loader, location loader and profile,
 * and initializes them in a fixed order. On Start it gathers profile statistics, logs a
 * session-start analytics event and raises a stored session counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServiceLocator : MonoBehaviour
{
    // Singleton
    public static ServiceLocator Instance { get; private set; }

    // Created
    public ILocationLoader LocationLoader { get; private set; }
    public IResourceLoader ResourceLoader { get; private set; }
    public ITimeController TimeController { get; private set; }
    public NotificationController NotificationController { get; private set; }
    public SalesController SalesController { get; private set; }
    public AdsController AdsController { get; private set; }
    public SceneController SceneController { get; private set; }
    public TutorialController TutorialController { get; private set; }
    public MusicController MusicController { get; private set; }

    public IProfile Profile { get; private set; }
    
    public Camera MainCamera;

    void Awake()
    {
        // A second copy destroys its own GameObject and returns, so the first instance and its
        // services stay in place.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        // Keeps this object and its services alive across scene loads.
        DontDestroyOnLoad(this);
        Instance = this;
        MainCamera = Camera.main;

        // Adding a TimeController if one does not exist.
        TimeController = GameObject.FindObjectOfType<TimeController>();
        if (TimeController == null)
        {
            TimeController = gameObject.AddComponent<TimeController>();
        }
        
        ResourceLoader = new ResourceLoader();
        ResourceLoader.Initialize();

        LocationLoader = new LocationLoader();

        TutorialController = FindObjectOfType<TutorialController>();

        SceneController = FindObjectOfType<SceneController>();

        AdsController = FindObjectOfType<AdsController>();

    	MusicController = FindObjectOfType<MusicController>();
        
        Profile = new Profile();
        // Skipped when the scene has no SceneController; it runs before the profile loads.
        SceneController?.Initialize();
        Profile.LoadProfile();
        
        SalesController = FindObjectOfType<SalesController>();
        // Initialized only after the profile has been loaded.
        SalesController.Initialize();
        
        NotificationController = FindObjectOfType<NotificationController>();
        if (NotificationController == null)
        {
            NotificationController = gameObject.AddComponent<NotificationController>();
        }
    }

	public void Start()
	{
        // Hide the bottom banner
        Dordevel.DordevelLocator.getPlugin().HideBanner();

        // Prepare amplitude session data
        // Find total cat number
        int catNum = 0;
		// Counts unlocked cats in opened locations only, checking slots 0 to 8 in each. For
		// example, two opened locations with 3 and 5 unlocked cats give catNum 8.
		for (int i = 0; i < Profile.NumberOfLocations(); i++)
		{
		    if (Profile.IsLocationOpened(i))
		    {
				for (int j = 0; j < 9; j++)
		        {
		            if (Profile.IsCatUnlocked(i, j))
		            {
						catNum += 1;    
		            }
		        }
		    }
		}
        // get total number of sessions.
        int totalSessionNumber = PlayerPrefs.GetInt("Session Number", 0);
		Amplitude.Instance.logEvent("Session Start", new Dictionary<string, object>() {
			{"count" , totalSessionNumber},
			{"playerMoney" , Profile.CurrentMoney()},
			{"CatsAmount" , catNum},
			{"searchNumForGame", TutorialController.SearchTimes()},
			{"minigameNumForGame", PlayerPrefs.GetInt("Total Minigame Play Times", 0)}
		});
        // The event logs the count from before this increment, so the first run logs 0 and stores
        // 1.
        PlayerPrefs.SetInt("Session Number", totalSessionNumber + 1);
        StaticValues.LogBallanceVersion();
	}
}
