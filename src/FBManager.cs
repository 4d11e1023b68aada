/*
 * Wraps the Prime31 Facebook Android plugin in a lazily created singleton. Each public request
 * stores its callbacks in instance fields, starts an asynchronous call through Facebook.instance
 * or FacebookAndroid, and a private completion handler later reads those fields to notify the
 * caller. Because many requests share _onGraphRequestComplete, starting a second request before
 * the first answers replaces the first caller's callback. Login hooks Reauthorization to the
 * plugin's session-opened event, which replays any pending dialog, wall post or graph request and
 * then runs the caller's own callback.
 */
using System.Collections.Generic;
using Prime31;
using System;
using UnityEngine;

public class FBManager
{
	private const int LIMIT_NUMBER_FRIENDS = 25;

	/// <summary>
	/// Login falls back to _defaultPermissionsPublic when it is given no permissions.
	/// </summary>
	private readonly static string[] _defaultPermissions = 
		new string[] {"email", "publish_actions", "friends_games_activity", "publish_stream", "read_stream", "read_requests"};
	private readonly static string[] _defaultPermissionsRead = new string[] {"publish_actions"};
	private readonly static string[] _defaultPermissionsPublic = new string[] {"publish_actions"};

	private static FBManager _instance;

	public delegate void FBDefault();
	/// <summary>
	/// Bound to FacebookAndroid.logout when the singleton is first created, so callers log out by
	/// invoking Logout().
	/// </summary>
	public FBDefault Logout;
	
	/// <summary>
	/// Holds the friend ids from the latest successful GetAllFriends; it is replaced, not merged,
	/// on each fetch.
	/// </summary>
	private List<string> _listAllFriendsFacebook;
	private Dictionary<string, string> _parametersPostRequest;
	private Dictionary<string, object> _parametersGraphRequest;
	
	/// <summary>
	/// These callbacks are stored per request kind and are overwritten by the next call of the same
	/// kind, so only the most recent caller is notified.
	/// </summary>
	private Action _onReauthorization;
	private Action _onRequestComplete;
	private Action _onRequestSessionValid;
	private Action _onRequestSessionNotValid;
	private Action _onGraphRequestComplete;
	private Action _onGraphRequestSessionValid;
	private Action _onGraphRequestSessionNotValid;
	private Action _onPostSessionValid;
	private Action _onPostSessionNotValid;
	private Action<string, object> _graphRequestComplete;


	/// <summary>
	/// Link, parameters and verb are kept in fields so GraphRequest can resend the same request
	/// later, for example from Reauthorization.
	/// </summary>
	private string _linkGraphRequest;
	private string _messageOnWall;
	private HTTPVerb _httpVerb;
	
	/// <summary>
	/// Checked and reset in Reauthorization to decide which pending action to replay after a
	/// session opens.
	/// </summary>
	private bool _isNeedShowDialog;
	private bool _isNeedGraphRequest;
	private bool _isNeedPostMessage;
	
	public string UserId { get; private set; }				// User Facebook id
	public string UserName { get; private set; }			// User Name
	public string UserEmail { get; private set; }			// User Email
	public string UserLocale { get; private set; }			// User current Locale
	public string UserAccessToken
	{
		// Read from the plugin on every access, so it reflects the current session.
		get { return Facebook.instance.accessToken; }
	}
	
	public string UserIconUrl
	{
		// Read from PlayerPrefs under the key "urlIcon" each time it is accessed.
		get { return PlayerPrefs.GetString("urlIcon"); }
		private set { }
	}							
	
	
	public static FBManager Instance
	{
		get
		{
			// Created on first access.
			if (_instance == null)
			{
				_instance = new FBManager();
				_instance.Logout = FacebookAndroid.logout;
			}
			return _instance;
		}
	}
	
	public bool IsSessionValid
	{
		get 
		{
			// Reading this property can re-initialise the plugin: if the first check fails, init
			// runs and the second check's result is returned.
			if (!FacebookAndroid.isSessionValid())
				FacebookAndroid.init(true);
			
			return FacebookAndroid.isSessionValid(); 
		}
	}
	
	
	
	
	//MARK: Public methods
	
	// Инициализация SDK FB
	public void FBInit()
	{
		FacebookAndroid.init(true);
		// Login falls back to a web view when the native login is not available.
		FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.FallbackToWebViewOnly);
	}
	
	private void OnInitComplete()
	{

	}
	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

		
	
	// Логин с правом публикации
	public void Login(string[] permissions = null, Action onReauthorization = null)
	{
		// Removing the handler before adding it keeps repeated Login calls from stacking
		// subscriptions, so Reauthorization runs once per session opening.
		FacebookManager.sessionOpenedEvent -= Reauthorization;
		
		_onReauthorization = onReauthorization;
		FacebookManager.sessionOpenedEvent += Reauthorization;
		
		FacebookAndroid.loginWithPublishPermissions(permissions ?? _defaultPermissionsPublic);
	}
	
	private void SimpleRequest(P31Error er)
	{
		Utils.logObject(er);
		
	}
	
	// Action при реавторизации
	private void Reauthorization()
	{		
		// Each flag is cleared before its action is replayed, so a later session opening does not
		// repeat it; the caller's callback runs last, after the dialog, the post and the graph
		// request.
		if (_isNeedShowDialog)
		{
			_isNeedShowDialog = false;
			ShowDialog();
		}
		
		if (_isNeedPostMessage)
		{
			_isNeedPostMessage = false;
			PostMessage(_messageOnWall, _onGraphRequestComplete, _onPostSessionValid, _onPostSessionNotValid);
		}
		
		if (_isNeedGraphRequest)
		{
			_isNeedGraphRequest = false;
			GraphRequest();	
		}
		
		
			
		if (_onReauthorization != null)
			_onReauthorization();
		
	}
	
	
	
	// Получить URL фотки
	public string GetUserPicUrl(string userId, int size = 144)
	{
		// With userId "123" and the default size this gives
		// graph.facebook.com/123/picture?width=144&height=144.
		return "https://graph.facebook.com/" + userId + "/picture?width=" + size + "&height=" + size;
	}
	
	// Получить информацию о пользователе
	public void GetUserData(Action onComplete)
	{
		_onGraphRequestComplete = onComplete;
		
		// CompleteReadMe fills the user properties and then runs onComplete.
		Facebook.instance.getMe(CompleteReadMe);
	}
	
	// Получить список friends, играющих в игры
	public void GetScoresFriends(Action onComplete)
	{		
		// A GET with no parameters, so GraphRequest takes the overload without a parameter
		// dictionary.
		SetGraphRequest(string.Format("{0}/scores", "YOUR_FACEBOOK_APP_ID"), null, HTTPVerb.GET, 
			CompleteGetScoreFriends, onComplete);		
	}
	
	// Получить всех friends
	public void GetAllFriends(Action onComplete = null)
	{
		_onGraphRequestComplete = onComplete;
		
		// CompletionHandlerGetFriends runs onComplete even when the request fails.
		Facebook.instance.getFriends(CompletionHandlerGetFriends);
				
	}

	public void PostRequest(string requestId, string title, string message, 
		string to = "",  Action onComplete = null, Action onSessionValid = null, Action onSessionNotValid = null)
	{
		_parametersPostRequest = new Dictionary<string, string>{{"title", title}, {"message", message}, {"data", requestId}};
		
		// The recipient is sent only when it differs from the empty default.
		if (to != string.Empty)
			_parametersPostRequest.Add("to",to);
		
		_onRequestComplete = onComplete;
		_onRequestSessionValid = onSessionValid;
		_onRequestSessionNotValid = onSessionNotValid;
		ShowDialog();	
	}
	
	public void ReadRequest(Action onComplete = null, Action onSessionValid = null, Action onSessionNotValid = null)
	{
		// The result goes to CompleteReadRequest, which runs onComplete only on success.
		SetGraphRequest("me/apprequests",  
			new Dictionary<string, object>{{"request", "REQUEST_OBJECT_ID"}},
			HTTPVerb.GET, CompleteReadRequest, onComplete, onSessionValid, onSessionNotValid);
	}

	public void DeleteRequest(string requestId, Action onSessionValid = null, Action onSessionNotValid = null)
	{
		// Deletion is sent as a POST carrying method=delete; with no completion given,
		// DefaultComplete only logs the outcome.
		SetGraphRequest(requestId,  
			new Dictionary<string, object>{{"method", "delete"}},
			HTTPVerb.POST, null, null, onSessionValid, onSessionNotValid);
	}
	
	public void PostScore(int score, Action onComplete = null)
	{
		_onGraphRequestComplete = onComplete;
		// CompletePostScore runs onComplete only when the plugin reports success.
		Facebook.instance.postScore(score, CompletePostScore);
	}
	
	// Установить линк и параметры для запроса в FB
	public void SetGraphRequest(string link, Dictionary<string, object> parameters,
		HTTPVerb httpVerb, Action<string, object> onComplete = null, Action onGraphRequestComplete = null, 
		Action onSessionValid = null, Action onSessionNotValid = null)
	{
		_linkGraphRequest = link;
		_parametersGraphRequest = parameters;
		_httpVerb = httpVerb;
		// A missing completion falls back to DefaultComplete, so the plugin always receives a
		// handler.
		_graphRequestComplete = onComplete ?? DefaultComplete;
		
		_onGraphRequestComplete = onGraphRequestComplete;
		_onGraphRequestSessionValid = onSessionValid;
		_onGraphRequestSessionNotValid = onSessionNotValid;
		
		GraphRequest();
	}
	
	private void ShowDialog()
	{
		
	}
	
	// Запрос new GraphRequest в FB
	private void GraphRequest()
	{		
		// The plugin overload is chosen by whether parameters were supplied.
		if (_parametersGraphRequest == null)
		{
			Facebook.instance.graphRequest(_linkGraphRequest, _httpVerb, _graphRequestComplete);	
		}			
		else
		{
			Facebook.instance.graphRequest(_linkGraphRequest, _httpVerb, 
				_parametersGraphRequest, _graphRequestComplete);	
		}
			
		// This runs right after the request is sent, before any response arrives, so it does not
		// signal success.
		if (_onGraphRequestSessionValid != null)
			_onGraphRequestSessionValid();		
	}

	// Пост месседжа в стену во FB
	public void PostMessage(string message, Action onGraphRequestComplete = null, 
		Action onSessionValid = null, Action onSessionNotValid = null)
	{
		_messageOnWall = message;
		_onGraphRequestComplete = onGraphRequestComplete;
		
		_onPostSessionValid = onSessionValid;
		_onPostSessionNotValid = onSessionNotValid;
		
		// The post result reaches DefaultCompleteAndGraphRequestComplete, which runs the stored
		// completion only on success.
		Facebook.instance.postMessageWithLink(message, "http://bit.ly/", "YOUR_FACEBOOK_APP_ID", 
				DefaultCompleteAndGraphRequestComplete);					
        
        // Like GraphRequest, this fires as soon as the post is sent, not when it succeeds.
        if (_onPostSessionValid != null)
            _onPostSessionValid();
    }
	
	//MARK: Callbacks
	
	private void DefaultComplete(string error, object result)
	{
		if (error != null)
			Debug.LogError(error);
		else
			Utils.logObject(result);
	}
	
	private void DefaultCompleteAndGraphRequestComplete(string error, object result)
	{
		if (error != null)
			Debug.LogError(error);
		else
		{
			Utils.logObject(result);
			
			Debug.Log("Complete postMSG");
            // Runs only on success; an error is logged and the caller is not notified.
            if (_onGraphRequestComplete != null)
                _onGraphRequestComplete();            
		}
	}
	
	private void CompleteReadRequest(string error, object result)
	{		
		if (error != null)
			Debug.LogError(error);
		else if (_onGraphRequestComplete != null)
		{
			Debug.Log("GetScoreRequestComplete");
			Utils.logObject(result);

			_onGraphRequestComplete();
		}
		
	}
	
	private void CompleteGetScoreFriends(string error, object result)
	{
	}
	
	// Старый пример complete
	private void CompleteReadUserData(string error, object result)
	{
		if (error != null)
			Debug.LogError(error);
		else
		{
			// Expects the result to be a dictionary holding all of id, name, email and locale.
			Dictionary<string, object> dict = result as Dictionary<string, object>;
			
			UserId = dict["id"].ToString();
			UserName = dict["name"].ToString();
			UserEmail = dict["email"].ToString();
			UserLocale = dict["locale"].ToString();
			
			if (_onGraphRequestComplete != null)
				_onGraphRequestComplete();
		}
	}

	private void CompleteReadMe(string error, FacebookMeResult result)
	{
		if (error != null)
			Debug.LogError(error);
		else
		{			
			// Properties are set before the callback so it can read the new user data right away.
			UserId = result.id;
			UserName = result.name;
			UserEmail = result.email;
			UserLocale = result.locale;
			
			if (_onGraphRequestComplete != null)
				_onGraphRequestComplete();
		}
	}
	
	private void CompletePostScore(bool boolComplete)
	{
		Debug.Log("CompletePostScore");
		if (boolComplete)
		{
			if (_onGraphRequestComplete != null)
				_onGraphRequestComplete();
		}		
	}
	
	private void CompletionHandlerGetFriends(string error, FacebookFriendsResult result)
	{	
		if (error != null)
			Debug.LogError(error);
		else
		{			
			Utils.logObject(result);
			List<FacebookFriend> data = result.data;
			List<string> friendsId = new List<string>();
			// Only ids are kept; each success builds a new list.
			foreach (FacebookFriend friend in data)
			{
				friendsId.Add(friend.id);
			}
			
			_listAllFriendsFacebook = friendsId;

		}
		
		// Runs on error as well, in which case the previous friend list stays unchanged.
		if (_onGraphRequestComplete != null)
			_onGraphRequestComplete();	

	}
	
	public void GetUserUrlIcon(string url)
	{
		UserIconUrl = url;
	}
}
