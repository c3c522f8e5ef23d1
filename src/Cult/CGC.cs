/*
 * Acts as a scene-wide hub. The first instance to wake is stored in the static i and exposes
 * references to the game's managers and controllers. It keeps a gameplay clock offset from Unity's
 * Time.time, which SynchronizeTime resets when a save loads. It also records objects kept across
 * scene loads so that ClearDontDestroyOnLoads can destroy them together.
 */
using System.Collections.Generic;
using Cult;
using RentaTro;
using UnityEngine;
using UnityEngine.Serialization;
using Cinemachine;

namespace Cult
{
public class CGC : MonoBehaviour
{
	public static CGC i { get; private set; }
	/// <summary>
	/// Unity time minus _timeAdjustment. Until SynchronizeTime is called the adjustment is 0, so
	/// this equals Time.time.
	/// </summary>
	public static float time
	{
		get { return Time.time - _timeAdjustment; }
	}


	public List<GameObject> DontDestroyOnLoads = new List<GameObject>();
	internal double LevelStartedTimestamp { get; set; }
	public bool LoadedFromSaveFile { get; set; }
	public bool DebugModeScenesLoaded { get; set; }

	public NetworkCondition NetworkCondition;
	public MarqueeSelection marqueeSelection;
	public SquadManager SquadManager;
	public PersonManager PersonManager;
	public PlayersControler PlayersControler;
	public NetworkSceneLauncher NetworkSceneLauncher;
	public UserProgress userProgress;
	public PersonPanelControl PersonPanelControl;
	public QuestsUIControler QuestsUIControler;
	public MapControler MapControler;
	public StoryControler StoryControler;
	public AudioEffectSingleton AudioEffectSingleton;
	public LevelControl LevelControl;
	[FormerlySerializedAs("serwer")]
	public Server server;
	public VisualObjectsControllerParent uiParent;
	public MainUIControler uiController;
	public MapPointerController mapPointerController;
	public DogmaWindowController dogmaController;
	public ResourcesPanelController resourcesPanelController;
	public MouseCamera mouseCamera;
	public NetworkUI networkUI;
	public NotificationQueueManager notificationQueueManager;
	public GameEnder GameEnder;
	public ListVisualizer ListVisualizer;
	public MechanicsFactory MechanicsFactory;
	public FloatingTextManager FloatingTextManager;
	public MapSettings mapSettings;
	public SavedData savedData;
	public CursorManager cursorManager;
	public PoolManager poolManager;
	public KeyShortcutsManager KeyShortcutsManager;
	public AnimationSpeedChanger animationSpeedChanger;
	public TutorialDarkeningController tutorialDarkeningController;
	public Parents parents;
	public TalkingHeadManager talkingHeadManager;
	public LoadingController loadingController;
	[FormerlySerializedAs("cutsceneController")]
	public VideoController videoController;

	[SerializeField] internal ColorCoding colorCoding;
	internal bool isHosting;
	internal MissionsControler missionsControler;
	internal LevelSelectionController levelSelectionController;
	internal GlossaryWindowController glossaryWindowController;
	internal PersistentUIController persistentUI;
	internal LoadGameWindowController loadWindowController;
	internal Camera mainCamera;
	internal CinemachineVirtualCamera mainVirtualCamera;
	internal VirtualCameraScreenshake screenshake;
	[SerializeField] internal ResurrectChoiceWindow resurrectChoiceWindow;
	
	private static float _timeAdjustment;
	internal StoryDisabler storyDeactivator;
	internal ApexDeactivator apexDeactivator;
	internal LevelInitializer levelInitializer;
	public EscapeMenuStack escapeMenuStack;
	public TimeController timeController;
	internal MapProperties mapProperties;
	public SlowMotionVisualisation slowMotionVisualisation;
	public SavingStatusWindow savingStatusWindow;
	/// <summary>
	/// The mm format shows only the minutes component, so hours drop out: 3725 seconds formats as
	/// 02:05.
	/// </summary>
	public static string FormattedGameplayTime
	{
		get
		{
			var t = System.TimeSpan.FromSeconds(time);
			return string.Format("{0:mm\\:ss}", t); 
		}
	}
	public double SecondsSinceLevelStarted => time - LevelStartedTimestamp;

	/// <summary>
	/// Picks the offset so that time reads timeOfSave right now. Example: Time.time 100 and
	/// timeOfSave 40 give an adjustment of 60, so time reads 40 now and 41 a second later.
	/// </summary>
	public static void SynchronizeTime(float timeOfSave)
	{
		_timeAdjustment = Time.time - timeOfSave;
	}

	internal void UpdateLevelStartedTimeStamp()
	{
		LevelStartedTimestamp = time;
	}
	
	/// <summary>
	/// Reads the static i, so it works only after some instance's Awake has set it. The record lets
	/// ClearDontDestroyOnLoads find the object later.
	/// </summary>
	public static void DontDestroyOnLoadRecorded(GameObject noDestroyOBject)
	{
		DontDestroyOnLoad(noDestroyOBject);
		i.DontDestroyOnLoads.Add(noDestroyOBject);
	}

	/// <summary>
	/// Destroys each player entry, then each recorded object that has not already been destroyed,
	/// and empties the record. The record includes this component's own GameObject, which Awake
	/// registers.
	/// </summary>
	internal void ClearDontDestroyOnLoads()
	{		
		for(int i = PlayersControler.players.Length-1; i>=0;i--)
		{
			var player = PlayersControler.players[i];
			Destroy(player);
		}
		for (int i = DontDestroyOnLoads.Count - 1; i >= 0; i--)
		{
			var noDestroyOBject = DontDestroyOnLoads[i];
			if (noDestroyOBject != null)
			{
				Destroy(noDestroyOBject);
			}
		}
		DontDestroyOnLoads.Clear();
	}

	/// <summary>
	/// Only the first instance takes i. A later instance leaves i unchanged but still registers its
	/// own GameObject in that instance's list.
	/// </summary>
	void Awake()
	{
		if (i == null)
		{
			i = this;
		}
		MechanicsFactory = global::Cult.MechanicsFactory.i();
		DontDestroyOnLoadRecorded(gameObject);
	}

	void Start()
	{
		if (RentaTroManager.instance != null)
			RentaTroManager.instance.analyticsManager.RegisterWindow("networklobby");
	}

	/// <summary>
	/// A player with disabledFow sees every position; otherwise FogOfWar decides for the player's
	/// faction.
	/// </summary>
	public bool IsPositionRevealedByFaction(Vector3 transformPosition, Player player)
	{
		return player.disabledFow || FogOfWar.IsPositionRevealedByFaction(transformPosition, player.Faction, null);
	}

}
}
