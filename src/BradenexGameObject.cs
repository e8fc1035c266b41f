/*
 * Scene singleton that owns the request queue and file persistence used by the client services.
 * Awake picks the API base address from the server chosen in the inspector, then creates the
 * persistence under the app's data path and the QueueExecutor with the app key and device details.
 * Start runs the services' Init methods, which may queue a login, and routes login responses to
 * OnLogin. OnLogin copies the user id and session into the executor before replaying persisted
 * requests and running the post-login setup. Update drives the queue once per frame.
 */
using UnityEngine;
using System;
using TorroVel;

public class BradenexGameObject : MonoBehaviour {
	// Editor visible variables
	public string applicationName;

	public Server server;
	public string applicationKey;

	// Base address of the server to use instead of the inspector's one, e.g. a server on this
	// machine; the start sets it from the environment variable GAME_SERVER_URL.
	public static string ServerUrl;

	private static byte[] sharedKey = Encryption.StringToByteArray("0000000000000000000000000000000000000000000000000000000000000000");

	public TorroVel.QueueExecutor QueueExecutor { get; private set; }
	public TorroVel.IPersistence Persistence { get; private set; }

	private static BradenexGameObject _instance;
	private static object syncRoot = new System.Object();

	public enum Server
	{
		Production,
		Beta,
		Staging
	}

	void Start(){
		Bradenex.UserMethods.Init();
		Bradenex.Common.Init();
		Bradenex.CommerceMethods.Init();
		// Every response to a RequestLogin, including the one queued by UserMethods.Init, is
		// passed to OnLogin.
		QueueExecutor.ListenToRequests(OnLogin, typeof(RequestLogin));

		// Start QueueExecutor
		User player = Persistence.Get<User>("player");
		QueueExecutor.UserId = player.userId;
		QueueExecutor.DeviceModel = SystemInfo.deviceModel;
		QueueExecutor.OSVersion = SystemInfo.operatingSystem;
	}

	// Main functions

	void OnLogin(Type request, Response response)
	{
		// The cast expects login responses to be SessionUser. The id and session are set before
		// persisted requests are replayed and before the post-login init calls queue their own
		// requests.
		SessionUser playerUser = (SessionUser) response;
		QueueExecutor.UserId = playerUser.userId;
		QueueExecutor.Session = playerUser.session;
		QueueExecutor.QueuePersistedRequests();
		Bradenex.Common.InitOnLogin();
		Bradenex.CommerceMethods.InitOnLogin();
	}

	void Update () {
		// The executor is advanced only from here, once per frame.
		QueueExecutor.Update();
	}

	public static BradenexGameObject Instance
	{
		get
		{
			// Double-checked lock: when accessed before any Awake has assigned _instance, the
			// scene is searched for the component and it is kept across scene loads.
			if(_instance == null)
			{
				lock(syncRoot)
				{
					if(_instance == null)
					{
						_instance = FindObjectOfType<BradenexGameObject>();
						DontDestroyOnLoad(_instance.gameObject);
					}
				}
			}
			return _instance;
		}
	}

	void Awake () {
		Debug.Log("Bradenex initiating...");
		// The first instance to wake keeps itself and builds the services; any later copy destroys
		// its own GameObject, so the first one's inspector settings are used.
		if (_instance == null || _instance == this) {
			_instance = this;
			DontDestroyOnLoad(this);

			// Set the correct API url for the chosen server
			string baseServerUrl;
			// Any enum value that is not Beta or Staging falls through to the production address.
			switch(server)
			{
				case Server.Beta:
					baseServerUrl = "https://beta.game-server.example/api/";
					break;
				case Server.Staging:
					baseServerUrl = "https://staging.game-server.example/api/";
					break;
				case Server.Production:
				default:
					baseServerUrl = "https://game-server.example/api/";
					break;
			}
			if (!string.IsNullOrEmpty(ServerUrl)) {
				baseServerUrl = ServerUrl;
			}

			// Create persistance location
			Persistence = new TorroVel.FilePersistence(Application.persistentDataPath + "/bradenex/", sharedKey);

			// Create QueueExecutor
			QueueExecutor = new TorroVel.QueueExecutor(baseServerUrl, applicationKey, Persistence, new TorroVel.UnityHttpExecutor(), sharedKey);
			QueueExecutor.Version = Bradenex.BradenexUtils.GetVersion();
			QueueExecutor.Locale = Bradenex.BradenexUtils.GetPhoneLocale();
			QueueExecutor.Platform = "android";
			// For example, applicationName "Game" and version "1.2" give "Android/Game/1.2".
			QueueExecutor.UserAgent = "Android/" + applicationName + "/" + QueueExecutor.Version;
		} else if(this != _instance) {
			Debug.LogWarning("Bradenex: There can be only one Bradenex! Destroying copy!");
			Destroy(gameObject);
		}
	}
}
