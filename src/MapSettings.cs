/*
 * Holds per-mission scene configuration set in the inspector: mission identity and media, minimap
 * calibration, unlocks, blocked actions and interactions, and skirmish, resource, fog, camera and
 * AI options, plus figures for underground spawning. Most members are plain data read by other
 * systems; for example, UndergroundEntranceSpawner reads undergroundStatistics through CGC. The
 * only changes this class makes at runtime are removals from the blocked lists and the
 * MusicSettings lookup in Awake.
 */
using Cult;
using Subtegral.DialogueSystem.DataContainers;
using MyBox;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Video;

public class MapSettings: MonoBehaviour
{

    public EMission mission;
    /// <summary>
    /// Not serialized; Awake fills it from a MusicSettings component on the same GameObject, and it
    /// is null if there is none.
    /// </summary>
    [System.NonSerialized]
    public MusicSettings musicSettings = null;

    [SerializeField]
    internal int missionNumber;

    public List<string> mainScenes = new List<string>();
    [SerializeField]
    internal Sprite levelSelectionArt;
    /// <summary>
    /// FormerlySerializedAs loads data saved under missionVideoClip into the VP8 clip field.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("missionVideoClip")]
    public VideoClip missionVideoClip_VP8;
    public VideoClip missionVideoClip_H264;
    public AudioClip missionAudioClip;
    public bool missionVideoClipHaveSubtitles;
    public bool missionVideoClipPlayInLoop = false;
    public bool debugMission;

    public string sceneName;
    public string saveSceneName;
    public string misionFluffName;
    public string missionBriefingShort;
    public string missionBriefingLong;
    public List<Sprite> loadingScreenSprites;

    [Space(5)]
    [Header("Minimap Settings")]
    [Space(5)]
    public Sprite minimapImage;
    /// <summary>
    /// Minimap calibration values. MapPointerController has fields with the same names and derives
    /// its Scale as scaleFactor / worldMagnitude.
    /// </summary>
    public Vector3 pivotPoint;
    public float worldMagnitude;

    [SerializeField]
    internal bool isUnlockingAchievement = false;
    /// <summary>
    /// Shown in the inspector only when isUnlockingAchievement is set, and read through
    /// AchievementToUnlock.
    /// </summary>
    [MyBox.Utility.ConditionalField(nameof(isUnlockingAchievement))]
    [SerializeField]
    EAchievement achievementToUnlock;

    [SerializeField]
    internal bool isUnlocked = false;

    [SerializeField]
    internal List<Dogma.PossibleDogmas> unlockedDogmas;
    /// <summary>
    /// Each listed former name lets data saved under it load into this list.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("unlockedActions")]
    [FormerlySerializedAs("_unlockedActions")]
    [FormerlySerializedAs("_unlockedTechnologies")]
    internal List<ActionBase.PossibleActions> unlockedTechnologies;
    /// <summary>
    /// Actions listed here report as blocked until UnblockAction removes them.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("blockedActions")]
    private List<ActionBase.PossibleActions> _blockedActions;
    [SerializeField]
    [FormerlySerializedAs("blockedInteractions")]
    private List<Interaction.Interactions> _blockedInteractions = new List<Interaction.Interactions>();
    public VideoClip cutsceneClip = null;
    public int boughtDogmaLimit;

    /// <summary>
    /// Odin hides this sprite in the inspector while mapSkirmishID is -1, its default.
    /// </summary>
    [HideIf(nameof(mapSkirmishID), -1)]
		public Sprite skirmishLobbyMap;
    /// <summary>
    /// mapCenter and mapSize are drawn as a blue cube gizmo when the object is selected.
    /// </summary>
    public Vector3 mapCenter;
    public float mapSize;
		public int mapSkirmishID = -1;
    public bool isSkirmish = false;
    public int dificultyLevel = 1;

    public bool citizensGoToTheSanctuaryAfterConvert = true;

    public Cult.Cult.AvailableCults enemysCult = Cult.Cult.AvailableCults.Corporations;
    [Header("Resources Settings")]
    [Space(5)]
    public int startingMoneyAmount = 1500;
    public int startingFaithAmount = 1500;

    [Space(5)]
    public bool fogOfWarEnabled = true;

    public float victoryScreenDelay = 3f;
    [SerializeField]
    internal bool prophetCanResurrect = true;
    [Space(5)]
    public bool networkGame = false;
    [Space(5)]
    public bool aiHasFullControll = false;
    public CameraStartRotationType startingCameraRotationType = CameraStartRotationType.Around;
    public float startingCameraRotationY;
    public List<Transform> aiPointsOfInterest;
    public int startingNumberOfPeople;
    public bool disableStoryObject = false;
    public UndergroundStatistics undergroundStatistics;

    /// <summary>
    /// Null unless isUnlockingAchievement is set, so a serialized achievementToUnlock is otherwise
    /// ignored.
    /// </summary>
    internal EAchievement? AchievementToUnlock {
        get {
            if (isUnlockingAchievement) {
                return achievementToUnlock;
            }

            return null;
        }
    }

    private void Awake() {
        musicSettings = GetComponent<MusicSettings>();
    }

    internal bool IsActionBlocked(ActionBase.PossibleActions actionType)
    {
        return _blockedActions.Contains(actionType);
    }
    /// <summary>
    /// Removes a single occurrence, so an action listed twice stays blocked after one call; actions
    /// not in the list are ignored.
    /// </summary>
    internal void UnblockAction(ActionBase.PossibleActions actionType)
    {
        if (IsActionBlocked(actionType)) {
            _blockedActions.Remove(actionType);
        }
    }

    internal bool IsInteractionBlocked(Interaction.Interactions interactionType)
    {
        return _blockedInteractions.Contains(interactionType);
    }
    /// <summary>
    /// Same rule as UnblockAction: one occurrence is removed per call, and absent entries are
    /// ignored.
    /// </summary>
    internal void UnblockInteraction(Interaction.Interactions interactionType)
    {
        if (IsInteractionBlocked(interactionType)) {
            _blockedInteractions.Remove(interactionType);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        // Draws a cube with side mapSize around mapCenter.
        Gizmos.DrawWireCube(mapCenter, mapSize * Vector3.one);
    }

    [System.Serializable]
    public class UndergroundStatistics {
        public int spawnQuantity;
        public int spawnInterval;
        public int spawnLimit;
        public int maxCitizensNearUnderground = 15;
    }

    public enum CameraStartRotationType
    {
        Around,
        Simple
    }
}
