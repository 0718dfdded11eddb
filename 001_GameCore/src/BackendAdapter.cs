/*
 * The game's access to its backend. On the Preload scene's backend object it adds the PVBackend and,
 * from Start (after Preload.OnEnable has registered for BackendInitialized), initialises it with
 * the bundled player, game settings and score data of one version and the lives timer. Instance
 * is set once the backend is ready; GetPlayer returns the backend's live player object.
 */
using Logic;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Interfaces;
using UnityEngine;

public class BackendAdapter : MonoBehaviour
{
	/// <summary>
	/// Version of the bundled resources: Resources/JSON/&lt;version&gt;/&lt;name&gt;.json.
	/// </summary>
	private const string DataVersion = "1";

	public static BackendAdapter Instance { get; private set; }

	private PVBackend backend;

	private void Awake()
	{
		backend = gameObject.AddComponent<PVBackend>();
	}

	private void Start()
	{
		var player = new PVResourceData("player", null, typeof(Player), false, DataVersion);
		var resources = new[]
		{
			new PVResourceData("gameSettings", null, typeof(GameSettings), false, DataVersion),
			new PVResourceData("scoreData", null, typeof(GameCore.ScoreData), false, DataVersion)
		};
		var gameVersion = new GameVersionData("Game", DataVersion, player, resources, new[] { typeof(Player).Assembly });
		// The callback always reports false (PVBackend.InitializeDone); it comes once the backend is ready.
		backend.Initialize(gameVersion, new IGameTimer[] { new LivesTimer() }, success => Instance = this);
	}

	public Player GetPlayer()
	{
		return (Player)backend.GetObjectData("player");
	}

	public GameSettings GetGameSettings()
	{
		return (GameSettings)backend.GetObjectData("gameSettings");
	}

	public T GetObjectData<T>(string key)
	{
		return (T)backend.GetObjectData(key);
	}
}
