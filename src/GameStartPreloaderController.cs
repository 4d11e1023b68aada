/*
 * Bootstraps the app from the first scene. Awake optionally starts log output and wipes saved
 * preferences, configures PlayFab, and additively loads the "Game" scene. Start initializes
 * Facebook and reads three manager singletons. Each frame, Update removes the loading graphics
 * once no level is loading, and it quits the app on Escape.
 */
using UnityEngine;
using PlayFab;


public class GameStartPreloaderController : MonoBehaviour
{
    [SerializeField] private GameObject _loadingGraphics;
    public bool isDebug;
    private MessageWindow _welcomeWindow;

    private bool _isInitialized;
    [SerializeField] private bool _isClear;

	[SerializeField] private string _flurryAndroidId = "YOUR_FLURRY_ANDROID_ID";
	[SerializeField] private string _chartboostId = "YOUR_CHARTBOOST_APP_ID";
	[SerializeField] private string _chartboostSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

	private void Awake()
	{
		_isInitialized = true;
		if (isDebug)
			BraleTia.Unity.Utils.LogOutput.Initialize ();
		
		// When checked in the Inspector, this erases all PlayerPrefs before anything reads them,
		// resetting saved settings such as the music toggle.
		if (_isClear)
		{
			PlayerPrefs.DeleteAll();
		}
		
		PlayFabSettings.DeveloperSecretKey = "YOUR_PLAYFAB_SECRET_KEY";
		
		PlayFabSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";
		
		// Additive loading keeps this object and its Update loop alive alongside the game scene.
		Application.LoadLevelAdditive ("Game");
	}

    void Start()
    {   
        FBManager.Instance.FBInit();

        // The three Instance reads run here at startup, before the managers are used elsewhere.
        var levelManager = LevelManager.Instance;
        var arenaManager = ArenasManager.Instance;

	    var itemManager = ItemManager.Instance;
    }

	private void FbInitCallback()
	{
		Debug.Log ("FbInitCallback");
	}

    void Update()
    {
        if (!_isInitialized)
        {
            return;
        }

        if (!Application.isLoadingLevel)
        {
            // Destroy is called on every frame after loading ends, not only the first.
            Destroy(_loadingGraphics);
        }

        // Escape
        if (Input.GetKey(KeyCode.Escape))
        {
            if (AppModel.Instance.GameController.IsTutor)
            {
                // In tutorial mode, the triple arrow and Heal_40 potion are removed from the
                // inventory before quitting.
                AppModel.Instance.PlayerInfo.RemoveItemFromInventory(ArrowType.TripleArrow);
				AppModel.Instance.PlayerInfo.RemoveItemFromInventory(PowerUp.Heal_40);
            }

            Application.Quit();
        }
    }

    private void OnApplicationPause(bool pause)
    {
    }
}
