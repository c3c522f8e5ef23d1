/*
 * Drives the game's FMOD Studio playback: one-shot effects and voice lines picked by a
 * character-type string, looping events whose handles sit in static fields between a start call
 * and its stop call, music chosen by scene name or track number, mixer snapshots, bus mutes and
 * VCA volumes. All callable members are static, so callers use them without a component reference.
 * A looping sound needs its start method before its stop method, and a second start replaces the
 * stored handle, so a later stop reaches only the newest instance. The movement and selection
 * voice lines each check the other's playback state before playing, and creation voice checks the
 * mass-creation voice. The FMOD RESULT of every call is discarded except the event lookup in the
 * story VO method, so failures are silent.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using System.Collections.Generic;
using STOP_MODE = FMOD.Studio.STOP_MODE;
using RESULT = FMOD.RESULT;
using PLAYBACK_STATE = FMOD.Studio.PLAYBACK_STATE;

using System;
using Random = UnityEngine.Random;

namespace Cult
{ 
    /// <summary>
    /// A MonoBehaviour whose behaviour is entirely static. The only per-component state is the VCA
    /// and bus fields below, which are fetched when Unity constructs the component. The methods
    /// look up buses and VCAs by path on every call instead of using those fields.
    /// </summary>
    public class AudioController: MonoBehaviour{

	// SFX EVENT NAMES:
        public static string ambientEv = "event:/SFX/Enviro/Ambients/city_ambient2";
    public static string hackingEv = "event:/SFX/Characters/Hacker/hacker_hacking";
    public static string preacherConvertingEv = "event:/SFX/Characters/ConversionAndFaith/under_conversion";
    public static string startCreationEv = "event:/SFX/Characters/Global/create_loop";
    public static string droneMoveEv_string = "event:/SFX/Characters/Hacker/hacker_movingDrone";
    public static string martyrTicker_string = "event:/SFX/Characters/Martyr/martyr_explosionTicker";
    public static string characterIsDying_string = "event:/VO/Global/characterIsDying";
    public static string characterIsUnderAttack_string = "event:/VO/Global/characterIsUnderAttack";

    /// <summary>
    /// Each static EventInstance field holds the most recent instance created for its role. Start
    /// methods overwrite it, and stop, pause and parameter calls act on whatever it holds at that
    /// moment. Before the first create it holds the struct's default value.
    /// </summary>
    public static FMOD.Studio.EventInstance ambient;

    //MUSIC
    public static FMOD.Studio.EventInstance gameplayMusic;
    public static FMOD.Studio.EventInstance zamulaczMusic;
    public static FMOD.Studio.EventInstance lobbyMusic;
    public static FMOD.Studio.EventInstance hackerHacking;
    /// <summary>
    /// Parameter handle of the current gameplay track. Every getParameter call in ChangeMusic2 and
    /// StartGameplayMusic2 refreshes it, and both ChangeMusicIntensity methods write to it. A
    /// ChangeMusic2 case that creates no instance leaves it bound to the previous track's
    /// parameter.
    /// </summary>
    public static FMOD.Studio.ParameterInstance gameplayMusicPar;

    /// <summary>
    /// Shared gate for the selection voice of three character types. While it is 0, the first
    /// selection of any of them creates an instance without starting it and raises the value to 1.
    /// Nothing in this class lowers it, so every later selection of those types plays.
    /// </summary>
    public static int i = 0;
    
    /// <summary>
    /// AudioVoCharacterMovement reads this handle's playback state and skips the movement voice
    /// while it is STOPPING.
    /// </summary>
    public static FMOD.Studio.EventInstance selectionVO;
    /// <summary>
    /// AudioVoCharacterSelection reads this handle's playback state and skips the selection voice
    /// while it is STOPPING. The selection and movement voices therefore gate each other.
    /// </summary>
    public static FMOD.Studio.EventInstance movementVO;
    public static FMOD.Studio.EventInstance creationVO;
    /// <summary>
    /// AudioVoCharacterCreation reads this handle's playback state and plays no creation voice
    /// while the latest mass-creation voice is STOPPING.
    /// </summary>
    public static FMOD.Studio.EventInstance massCreationVO;
    /// <summary>
    /// Written and started by AudioSfxStartCreateUnit. AudioSfxStopCreateUnit plays a separate
    /// one-shot and does not read this handle.
    /// </summary>
    public static FMOD.Studio.EventInstance creationLoop;
    /// <summary>
    /// StartPauseSnapshot sets this and StopPauseSnapshot stops it. Calling start twice leaves the
    /// first snapshot instance without a stored handle.
    /// </summary>
    public static FMOD.Studio.EventInstance pauseSnap;
    /// <summary>
    /// StartSlowMoSnapshot sets this and StopSlowMoSnapshot stops it, reached through the
    /// slow-motion SFX methods.
    /// </summary>
    public static FMOD.Studio.EventInstance slowSnap;

    /// <summary>
    /// Shared by the story VO play, pause, unpause and skip methods and by the pause snapshot
    /// methods, which pause and resume it as well.
    /// </summary>
    public static FMOD.Studio.EventInstance storyVO;
    /// <summary>
    /// Filled by getEvent in AudioVOPlayStoryVO as an existence check. The instance itself is
    /// created from the path string, not from this description.
    /// </summary>
    public static FMOD.Studio.EventDescription storyVODesc;
    public static FMOD.Studio.EventInstance preacherConverting;

    /// <summary>
    /// Parameter handle for the drone-move event. Each drone start and stop call reassigns it, so
    /// it belongs to whichever instance the last getParameter was called on.
    /// </summary>
    public static FMOD.Studio.ParameterInstance droneMovePar;
    public static FMOD.Studio.EventInstance droneMoveEv;
    public static FMOD.Studio.EventInstance martyrTicker;

    /// <summary>
    /// Set by each call to AudioUIVOCharacterIsDying that creates an instance. changeDyingParameter
    /// writes to it later, reaching only the most recent dying instance.
    /// </summary>
    public static FMOD.Studio.ParameterInstance characterIsDyingPar;
    public static FMOD.Studio.EventInstance characterIsDyingEv;

    /// <summary>
    /// Set by AudioUIVOCharacterIsUnderAttack in the same way as the dying parameter. No method in
    /// this class writes to it after the instance starts.
    /// </summary>
    public static FMOD.Studio.ParameterInstance characterIsUnderAttackPar;
    public static FMOD.Studio.EventInstance characterIsUnderAttackEv;

    /// <summary>
    /// Instance field initializers run when Unity constructs the component. The static path strings
    /// are already set by then, even though they are declared further down, because static
    /// initialization finishes before any instance exists.
    /// </summary>
    private FMOD.Studio.VCA masterVCA = RuntimeManager.GetVCA(masterVCA_string);
    private FMOD.Studio.VCA sfxVCA = RuntimeManager.GetVCA(sfxVCA_string);
    private FMOD.Studio.VCA voVCA = RuntimeManager.GetVCA(voVCA_string);
    private FMOD.Studio.VCA musicVCA = RuntimeManager.GetVCA(musicVCA_string);
    private FMOD.Studio.VCA uiVCA = RuntimeManager.GetVCA(uiVCA_string);
    private FMOD.Studio.VCA storyVOVCA = RuntimeManager.GetVCA(storyVOVCA_string);
    private FMOD.Studio.VCA globalVOVCA = RuntimeManager.GetVCA(globalVOVCA_string);

    /// <summary>
    /// Bus handles fetched at construction by path. The mute methods look the same buses up again
    /// on each call rather than reading these fields.
    /// </summary>
    private FMOD.Studio.Bus sfxBUS = RuntimeManager.GetBus(SFX_string);
    private FMOD.Studio.Bus globalVOBUS = RuntimeManager.GetBus(globalVO_string);
    private FMOD.Studio.Bus storyVOBUS = RuntimeManager.GetBus(storyVO_string);

    //music events
    public static string lobby_musicEv = "event:/MUSIC/LobbySC";
    /// <summary>
    /// Music event paths. ChangeMusic2 and StartGameplayMusic2 read these fields directly.
    /// AddGameplayMusicToList writes the Ev1 to Ev15 paths again as literals, so editing a field
    /// here does not change the random skirmish pool.
    /// </summary>
    public static string zamulacz_musicEv = "event:/MUSIC/CoreSC";
    public static string gameplay_musicEv1M1 = "event:/MUSIC/wo_12_new";
    public static string gameplay_musicEv2M1 = "event:/MUSIC/wo_28_new";
    public static string gameplay_musicEv3M2 = "event:/MUSIC/wo_5_new";
    public static string gameplay_musicEv4M2 = "event:/MUSIC/wo_8_new";
    public static string gameplay_musicEv5M3 = "event:/MUSIC/wo_10_new";
    public static string gameplay_musicEv6M3 = "event:/MUSIC/wo_18_new";
    public static string gameplay_musicEv7M4 = "event:/MUSIC/wo_22_new";
    public static string gameplay_musicEv8M4 = "event:/MUSIC/wo_32_new";
    public static string gameplay_musicEv9M5 = "event:/MUSIC/wo_23_new";
    public static string gameplay_musicEv10M5 = "event:/MUSIC/wo_36c_new";
    public static string gameplay_musicEv11M6 = "event:/MUSIC/wo_33_new";
    public static string gameplay_musicEv12M7 = "event:/MUSIC/wo_29_new";
    public static string gameplay_musicEv13M7 = "event:/MUSIC/wo_11_new";
    public static string gameplay_musicEv14M8 = "event:/MUSIC/wo_35_new";
    public static string gameplay_musicEv15M9 = "event:/MUSIC/wo_9_new";
    /// <summary>
    /// Same path as gameplay_musicEv13M7. No method in this class reads this field.
    /// </summary>
    public static string gameplay_musicEv16Credits = "event:/MUSIC/wo_11_new";

    /// <summary>
    /// Pool for the random skirmish track. It starts empty and only AddGameplayMusicToList fills
    /// it. Index k holds the path of field Ev(k+1), so index 0 is gameplay_musicEv1M1's path.
    /// </summary>
    public static List<string> gameplayMusicList = new List<string>();

    //Snapshot event
    public static string pauseSnapshot = "snapshot:/PauseMenu Snapshot";
    /// <summary>
    /// Snapshot paths. Each snapshot start method creates a fresh snapshot instance from one of
    /// these, and the matching stop stops only that stored instance.
    /// </summary>
    public static string slowMoSnapshot = "snapshot:/SlowMoSnapshot2";


    // VCA STRINGS:
    public static string masterVCA_string = "vca:/MASTER_VCA";
    /// <summary>
    /// VCA paths. The volume setters and getters pass these to RuntimeManager.GetVCA on every call,
    /// so a changed path takes effect on the next call.
    /// </summary>
    public static string sfxVCA_string = "vca:/SFX_VCA";
    public static string voVCA_string = "vca:/VO_VCA";
    public static string musicVCA_string = "vca:/MUSIC_VCA";
    public static string uiVCA_string = "vca:/UI_VCA";
    public static string storyVOVCA_string = "vca:/storyVO_VCA";
    public static string globalVOVCA_string = "vca:/VOGlobal_VCA";

    // BUS STRINGS:
    public static string SFX_string = "bus:/SFX";
    /// <summary>
    /// Bus paths used by the mute methods. Although those methods are named after VCAs, they mute
    /// these buses.
    /// </summary>
    public static string globalVO_string = "bus:/VO Global";
    public static string storyVO_string = "bus:/VO Story";
    /// <summary>
    /// "bus:/" is FMOD Studio's path for the master bus, which every other bus routes into.
    /// </summary>
    public static string master_string = "bus:/";
        /// <summary>
        /// Static initializers run in textual order, so master_string, declared on the line above,
        /// is already set when GetBus runs here. Moving this field above it would pass null.
        /// StopAllEvents uses this handle.
        /// </summary>
        private static FMOD.Studio.Bus MasterBUS = RuntimeManager.GetBus(master_string);


    //audio functions


    //losowy UI click
    public static void AudioUIClickMouseCultButton2() {
        // PlayOneShot creates, starts and releases an instance without keeping a handle, so the
        // sound can't be stopped, paused or retuned afterwards. Every method below that only calls
        // PlayOneShot behaves the same way.
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_ControllPanel_MouseDown");
    }

    //losowy blad
    public static void AudioUIErrorCultButton2() {
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_ControllPanel_Error");
    }


    // VO STORY

    public static FMOD.Studio.EventInstance AudioVOPlayStoryVO(string sceneID, string storyID) {
        // The path is built from the two arguments with a "$" before the story ID. For example,
        // sceneID "S1" and storyID "7" give "event:/VO/Story/S1/$7".
        string ev = "event:/VO/Story/" + sceneID + "/$" + storyID;
         
	// Checks that the event exists before creating an instance from the path. The looked-up
	// description goes into storyVODesc.
	var result = FMODUnity.RuntimeManager.StudioSystem.getEvent(ev, out storyVODesc);
    // Only ERR_EVENT_NOTFOUND skips creation. Any other result, including other errors, goes on to
    // CreateInstance. On the skip path the method logs and returns the previous storyVO handle
    // unchanged.
    if (result == RESULT.ERR_EVENT_NOTFOUND)
     {
          Debug.Log("FMOD event not found");
     }
     else
     {
           // The previous story instance is not stopped here. If it is still playing it keeps
           // playing, and storyVO now points only at the new line.
           storyVO = RuntimeManager.CreateInstance(ev);
           storyVO.start();
        }
        

       // The caller receives the same handle that pause, unpause and skip will act on: the new
       // instance, or the old one when the lookup failed.
       return storyVO;
   }

   public static void AudioVOPauseStoryVO() {
       // Pauses only the most recent story instance. StartPauseSnapshot performs the same pause.
       storyVO.setPaused(true);
   }


    public static void AudioVOUnPauseStoryVO() {
        // Resumes the instance held in storyVO. StopPauseSnapshot does the same when the pause
        // menu closes.
        storyVO.setPaused(false);
    }

    public static void AudioVOPlayStoryVOSkip() {
        // ALLOWFADEOUT lets the event play its authored fade or release instead of cutting off.
        // The handle remains in storyVO after the stop.
        storyVO.stop(STOP_MODE.ALLOWFADEOUT); 
    }





    //FX 0.2

    //prophet transformation
    public static void AudioSfxProphetTransformation(Vector3 characterLocation) {
        // One-shot placed at the given world position. The position is fixed at the moment of the
        // call and does not follow the character.
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_transformation", characterLocation);
    }

    //ranged character attack
    public static void AudioSfxAscendedOneAttack(string characterType, Vector3 characterLocation) {
            // Maps a character-type string to a ranged-attack event. A string that matches no case
            // plays nothing, and several types share one event; for example, "Hacker" and
            // "Prophet" both play the generic pistol shot. Matching is exact and case-sensitive.
            switch (characterType) {
                case "AscendedOne":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/AscendentOne/ascendedOne_attack", characterLocation);
                    break;

                case "WarMachine":
                RuntimeManager.PlayOneShot("event:/SFX/Characters/AscendentOne/ascendedOne_attack", characterLocation);
                break;

                case "Purifier":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Shooter/shooter_attack", characterLocation);
                    break;

                case "ModelCitizen":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Generic/pistol_shot", characterLocation);
                    break;

                case "Hacker":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Generic/pistol_shot", characterLocation);
                    break;

                case "Prophet":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Generic/pistol_shot", characterLocation);
                    break;

                case "Falin":
			RuntimeManager.PlayOneShot("event:/SFX/Characters/Falin/falin_shotgun", characterLocation);
                		break;

                case "FalinAtStart":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Falin/falin_shotgun", characterLocation);
                  break;

                case "PoliceShooter":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/CorporationPolice/corpoShooter_attack", characterLocation);
                    break;

                case "PoliceDrone":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/CorporationPolice/corpoShooter_attack", characterLocation);
                    break;

	        // "ElionAtStart" plays a ranged pistol shot here, while AudioSfxCharacterAttack has an
	        // empty case for the same type.
	        case "ElionAtStart":
	            RuntimeManager.PlayOneShot("event:/SFX/Characters/Generic/pistol_shot", characterLocation);
	      	break;


            }
    }

    //purifier sniper shot
    public static void AudioSfxPurifierSniperShot(Vector3 characterLocation) {
        // Single one-shot at the shooter's position. No handle is kept.
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Shooter/shooter_blessedShot_buildUp", characterLocation);
    }

    //penitent smash hit
    public static void AudioSfxPenitentAreaSmashHit(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Penitent/penitent_areaAttack", characterLocation);
    }

    //monk shield of god
    public static void AudioSfxMonkShieldOfGod(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/DefendersOfFaith/shieldOfGod", characterLocation);
    }
    
    //hacker place drone
    public static void AudioSfxHackerPlaceDrone(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Hacker/hacker_placeDrone", characterLocation);
    }

    //prophet boiling blood
    public static void AudioSfxProphetBoilingBlood(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_boilingBlood", characterLocation);
    }

    //prophet insanity
    public static void AudioSfxProphetInsanity(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_insanity", characterLocation);
    }

    //prophet drone smash hit
    public static void AudioSfxProphetDroneSmashHit(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_droneSmash", characterLocation);
    }

    //prophet gods ray
    public static void AudioSfxProphetGodsRay(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_godsRay", characterLocation);
    }

    //prophet aura
    public static void AudioSfxProphetAura(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_aura", characterLocation);
    }

    //prophet gods with us
    public static void AudioSfxProphetGodIsWithUs(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_godIsWithUs", characterLocation);
    }

    //penitent berzerk
    public static void AudioSfxPenitentBerzerk(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/VO/Characters/Penitent/gameplay/attack/penitent_berzerkVO", characterLocation);
	// Two events start together at the same position: a voice line from the VO tree and the effect
	// from the SFX tree.
	RuntimeManager.PlayOneShot("event:/SFX/Characters/Penitent/penitent_berzerk", characterLocation);
    }

    //martyr detonation start
    public static void AudioSfxMartyrDetonationTickerStart(Transform characterLocation, Rigidbody r) {

        // Replaces the stored ticker handle. Starting a second ticker before the first is stopped
        // leaves the first instance without a handle, so AudioSfxMartyrDetonationTickerStop
        // reaches only the newest.
        martyrTicker = RuntimeManager.CreateInstance(martyrTicker_string);
        // Attaches the instance to the transform, with the Rigidbody supplying velocity, so the
        // loop's 3D position follows the martyr while it moves.
        RuntimeManager.AttachInstanceToGameObject(martyrTicker, characterLocation, r);
        martyrTicker.start();
    }

    //martyr detonation stop
    public static void AudioSfxMartyrDetonationTickerStop() {

        // Acts on whichever ticker instance was created last.
        martyrTicker.stop(STOP_MODE.ALLOWFADEOUT);
        
    }

    //hacker move start
    public static void AudioSfxHackerMoveDrone() {

        // Each call creates a new instance, fetches its parameter into droneMovePar, writes the
        // value and starts the instance.
        droneMoveEv = RuntimeManager.CreateInstance(droneMoveEv_string);
     	// getParameter has to follow CreateInstance so that the handle belongs to the new
     	// instance. Setting 1 before start means the instance begins with that value.
     	droneMoveEv.getParameter("hackerDroneMove",out droneMovePar);
        droneMovePar.setValue(1);
        droneMoveEv.start();

    }


    //hacker move stop
    public static void AudioSfxHackerStopDrone() {

        // Creates a new instance, writes 0 to the parameter handle fetched on the previous call,
        // then replaces droneMovePar with the parameter of the new instance.
        droneMoveEv = RuntimeManager.CreateInstance(droneMoveEv_string);
        // The 0 goes to the parameter fetched on the previous drone call. After a move call, that
        // is the playing drone-move instance. The instance created on the line above is not
        // started anywhere in this method.
        droneMovePar.setValue(0);
	    droneMoveEv.getParameter("hackerDroneMove", out droneMovePar);

    }


    //start create unit
    public static void AudioSfxStartCreateUnit(Transform characterLocation, Rigidbody r) {
        // Same create, attach and start pattern as the martyr ticker. The loop follows the given
        // transform.
        creationLoop = RuntimeManager.CreateInstance(startCreationEv);
        RuntimeManager.AttachInstanceToGameObject(creationLoop, characterLocation, r);
        creationLoop.start();
    }
    
    //stop create unit
    public static void AudioSfxStopCreateUnit(Vector3 characterLocation) {
        // Plays a separate stop one-shot at a fixed position. The creationLoop handle is neither
        // read nor stopped here.
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Global/create_stop", characterLocation);
    }

    //building conquered
    public static void AudioSfxBuildingConquered(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Global/conquer_building", characterLocation);
    }


    //click on building
    public static void AudioSfxClickOnBuilding() {
        // A UI sound with no position argument, unlike the building-conquered effect above it.
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Global/click_onBuilding");
    }

     //base is under attack
    public static void AudioVoBaseUnderAttack() {
        // Global announcer one-shots with no position argument.
        RuntimeManager.PlayOneShot("event:/VO/Global/base_underAttack");
    }

     //base is being hacked
    public static void AudioVoBaseIsBeeingHacked() {
        RuntimeManager.PlayOneShot("event:/VO/Global/base_beeingHacked");
    }

    //unit is under attack
    public static void AudioVoUnitsUnderAttack() {
        RuntimeManager.PlayOneShot("event:/VO/Global/units_underAttack");
    }

    //not enough faith
    public static void AudioVoNotEnoughFaith() {
        RuntimeManager.PlayOneShot("event:/VO/Global/not_enoughFaith");
        // Plays the voice line together with the shared "unavailable" click. AudioVoSkillNotReady
        // uses the click alone.
        RuntimeManager.PlayOneShot("event:/SFX/UI/click_unavailable");
    }
    
    //not enough credits
    public static void AudioVoNotEnoughCredits() {
        RuntimeManager.PlayOneShot("event:/VO/Global/not_enoughCredits");
        RuntimeManager.PlayOneShot("event:/SFX/UI/click_unavailable");
    }

    //skill not ready
    public static void AudioVoSkillNotReady() {
        // Plays only the click, with no voice line.
        RuntimeManager.PlayOneShot("event:/SFX/UI/click_unavailable");
    }

    //unit cap
    public static void AudioVOUnitCap() {
        RuntimeManager.PlayOneShot("event:/VO/Global/unit_cap");
    }


    //quest completed
    public static void AudioVOQuestCompleted() {
        RuntimeManager.PlayOneShot("event:/VO/Global/quest_completed");
    }

    //quest updated
    public static void AudioVOQuestUpdated() {
        RuntimeManager.PlayOneShot("event:/VO/Global/quest_updated");
    }

    //victory
    public static void AudioVOVictory() {
        RuntimeManager.PlayOneShot("event:/VO/Global/victory");
    }

    //defeat
    public static void AudioVODefeat() {
        RuntimeManager.PlayOneShot("event:/VO/Global/defeat");
    }

    //rocket launch
    public static void AudioSfxRocketLaunch(Vector3 characterLocation) {
        // Rocket attack one-shot at the caster's position, separate from the regular ranged attack
        // switch.
        RuntimeManager.PlayOneShot("event:/SFX/Characters/AscendentOne/ascendedOne_rocketAttack", characterLocation);
    }

    //gods warrior drug boost
    public static void AudioSfxGodsWarriorDrugboost(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/GodsWarrior/godsWarrior_drugBoost", characterLocation);
    }

    //confessornanocloack
    public static void AudioSfxConfessorNanocloack(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Confessor/confessor_nanoCloack", characterLocation);
    }

    //confessor dash
    public static void AudioSfxConfessorDash(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Confessor/confessor_dash", characterLocation);
    }

    //prophet lightning
    public static void AudioSfxProphetLightning(Vector3 prophetLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_lightning", prophetLocation);
    }

    //hackerhacking
    public static void AudioSfxStartHacking(Transform characterLocation, Rigidbody r) {
        // Replaces the stored hacking handle and attaches the new instance to the hacker's
        // transform so the loop follows it. The log line marks each start in the Unity console.
        hackerHacking = RuntimeManager.CreateInstance(hackingEv);
        RuntimeManager.AttachInstanceToGameObject(hackerHacking, characterLocation, r);
        hackerHacking.start();
        Debug.Log("hacking started");
    }



    //hacker stop hack
    public static void AudioSfxStopHacking() {
        // Stops whichever hacking instance was created last, with fade-out, and logs the stop.
        hackerHacking.stop(STOP_MODE.ALLOWFADEOUT);
        Debug.Log("hacking stopped");
    }

    //hacker place turret
    public static void AudioSfxPlaceTurret(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Hacker/hacker_placeTurret", characterLocation);
    }

    //hacker destroy turret
    public static void AudioSfxDestroyTurret(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Hacker/turret_destroy", characterLocation);
    }

    //bilboard's glitch
    public static void AudioSfxBilboardGlitch(Vector3 characterLocation) { 
        RuntimeManager.PlayOneShot("event:/SFX/Enviro/Elements/bilboard_glitch", characterLocation);
    }

    //hearing damage
    public static void AudioSfxHearingDamage(Vector3 characterLocation) {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Martyr/martyr_hearingDamage", characterLocation);
    }

    //character attack - druga wersja
    public static void AudioSfxCharacterAttack(string characterType, Vector3 characterLocation) {
            // Melee counterpart of the ranged switch above. "ElionAtStart" is an explicit empty
            // case, and unknown strings play nothing. Eljon, Confessor and Heretic reuse the
            // Prophet attack event, and PoliceGuard reuses the DefenderOfFaith event.
            switch (characterType) {
                case "Penitent":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Penitent/penitent_attack", characterLocation);
                    break;
                
                case "GodsWarrior":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/GodsWarrior/godsWarrior_attack", characterLocation);
                    break;

                case "DefenderOfFaith":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/DefendersOfFaith/defenderOfFaith_attack", characterLocation);
                    break;
                
                case "Prophet":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_attack", characterLocation);
                    break;
                
                case "Eljon":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_attack", characterLocation);
                    break;

                case "ElionAtStart":
                    break;
                
                case "Confessor":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_attack", characterLocation);
                    break;
                
                case "Heretic":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/Prophet/prophet_attack", characterLocation);
                    break;

                case "PoliceGuard":
                    RuntimeManager.PlayOneShot("event:/SFX/Characters/DefendersOfFaith/defenderOfFaith_attack", characterLocation);
                    break;
            }
    }

    //start conversion
    public static void AudioSfxPreacherStartConverting(Transform characterLocation, Rigidbody r) {
        // Preacher conversion loop, using the same create, attach and start pattern as the other
        // loops. AudioSfxPreacherStopConverting stops only the newest instance.
        preacherConverting = RuntimeManager.CreateInstance(preacherConvertingEv);
        RuntimeManager.AttachInstanceToGameObject(preacherConverting, characterLocation, r);
        preacherConverting.start();
    }

    //stop conversion
    public static void AudioSfxPreacherStopConverting() {
        preacherConverting.stop(STOP_MODE.ALLOWFADEOUT);
    }

    //speak on character death
    public static void AudioVoCharacterDeath(string characterType, Vector3 characterLocation) {

            // Death voice per type. DefenderOfFaith, Confessor and Heretic are explicit empty
            // cases, and PoliceGuard and PoliceShooter share one event.
            switch (characterType) {
                case "Penitent":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Penitent/gameplay/deaths/penitent_death", characterLocation);
                    break;

                case "GodsWarrior":                
                    RuntimeManager.PlayOneShot("event:/VO/Characters/GodsWarrior/gameplay/death/godsWarrior_death", characterLocation);
                    break;

                case "DefenderOfFaith":                
                    break;

                case "Eljon":                
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Prophet/gameplay/deaths/prophet_deaths", characterLocation);
                    break;

                case "ElionAtStart":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/ElionAtStart/deaths/elionAtStart_deaths", characterLocation);
                    break;

                case "Confessor":
                    break;

                case "Heretic":                
                    break;

                case "PoliceGuard":                
                    RuntimeManager.PlayOneShot("event:/VO/Characters/CorporationPolice/gameplay/deaths/corpoPolice_death", characterLocation);
                    break;

                case "PoliceShooter":                
                    RuntimeManager.PlayOneShot("event:/VO/Characters/CorporationPolice/gameplay/deaths/corpoPolice_death", characterLocation);
                    break;
                
                case "ModelCitizen":
                    RuntimeManager.PlayOneShot("event:/VO/Global/generic_death", characterLocation);

                    break;

                case "WomanCitizen":
                    RuntimeManager.PlayOneShot("event:/VO/Global/generic_womanDeath", characterLocation);

                    break;



            }
    }

    //speak on character movement
    public static void AudioVoCharacterMovement(string characterType, Vector3 characterLocation) {
        // Logs every call, including calls that the gate below blocks.
        Debug.Log(string.Format("AudioVoCharacterMovement: {0}", characterType));

        FMOD.Studio.PLAYBACK_STATE selectionCheck;


        // Reads the selection voice's state so that a movement line is skipped while a selection
        // line is winding down.
        selectionVO.getPlaybackState(out selectionCheck);

        // Only STOPPING blocks the movement voice. For example, a selection line that is still
        // PLAYING does not block it, and neither does a STOPPED one, so both voices can overlap.
        bool selectionCheckBool = selectionCheck == FMOD.Studio.PLAYBACK_STATE.STOPPING;
        bool selectionCheck2 = !selectionCheckBool;

        if (selectionCheck2) {

            switch (characterType) {
                case "Prophet":
                    string movementVO_string = "event:/VO/Characters/Prophet/gameplay/movement/prophet_movement";
                    // Created without a position or attachment, so characterLocation plays no part
                    // in any case. The previous movementVO is not stopped, and the new handle
                    // replaces it.
                    movementVO = RuntimeManager.CreateInstance(movementVO_string);
                    movementVO.start();
                    break;

                case "Hacker":
                    string movementVO_string2 = "event:/VO/Characters/Hacker/gameplay/movement/hacker_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string2);
                    movementVO.start();
                    break;

                case "Purifier":
                    string movementVO_string3 = "event:/VO/Characters/Shooter/gameplay/movement/shooter_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string3);
                    movementVO.start();
                    break;

                case "AscendedOne":
                    string movementVO_string4 = "event:/VO/Characters/AscendentOne/gameplay/movement/ascendentOne_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string4);
                    movementVO.start();
                    break;

                case "ModelCitizen":
                    string movementVO_string5 = "event:/VO/Characters/CitizenMale/gameplay/movement/citizenMale_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string5);
                    movementVO.start();
                    break;

                case "Preacher":
                    string movementVO_string7 = "event:/VO/Characters/Preacher/gameplay/movement/preacher_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string7);
                    movementVO.start();
                    break;

                case "Priest":
                    string movementVO_string8 = "event:/VO/Characters/Priestes/gameplay/movement/priestes_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string8);
                    movementVO.start();
                    break;

                case "Penitent":
                    string movementVO_string9 = "event:/VO/Characters/Penitent/gameplay/movement/penitent_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string9);
                    movementVO.start();
                    break;

                case "GodsWarrior":
                    string movementVO_string10 = "event:/VO/Characters/GodsWarrior/gameplay/movement/godsWarrior_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string10);
                    movementVO.start();
                    break;

                case "DefenderOfFaith":
                    string movementVO_string11 = "event:/VO/Characters/DefendersOfFaith/gameplay/movement/DefendersOfFaith_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string11);
                    movementVO.start();
                    break;

                case "ElionAtStart":
                    string movementVO_string13 = "event:/VO/Characters/ElionAtStart/movement/elionAtStart_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string13);
                    movementVO.start();
                    break;

                case "ScanningDrone":
                    // Same drone path that the selection method uses for ScanningDrone, so the
                    // drone plays the same event on selection and on movement.
                    string movementVO_string15 = "event:/VO/Characters/Turret/drone_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string15);
                    movementVO.start();
                    break;

                case "Confessor":
                    string movementVO_string16 = "event:/VO/Characters/Confessor/gameplay/movement/confessor_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string16);
                    movementVO.start();
                    break;

                case "Martyr":
                    string movementVO_string17 = "event:/VO/Characters/Martyr/gameplay/movement/martyr_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string17);
                    movementVO.start();
                    break;

                case "Worshiper":
                    string movementVO_string18 = "event:/VO/Characters/Devoter/gameplay/movement/devoter_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_string18);
                    movementVO.start();
                    break;

                case "Eljon":
                    string movementVO_stringA = "event:/VO/Characters/Prophet/gameplay/movement/prophet_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_stringA);
                    movementVO.start();
                    break;

                case "WomanCitizen":
                    string movementVO_stringB = "event:/VO/Characters/CitizenFemale/gameplay/movement/citizenFemale_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_stringB);
                    movementVO.start();
                    break;

                case "Shirin":
                    string movementVO_stringC = "event:/VO/Characters/Devoter/gameplay/movement/devoter_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_stringC);
                    movementVO.start();
                    break;

                case "FalinAtStart":
                    string movementVO_stringD = "event:/VO/Characters/Falin/gameplay/movement/falin_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_stringD);
                    movementVO.start();
                    break;

                case "Phreak":
                    string movementVO_stringE = "event:/VO/Characters/Hacker/gameplay/movement/hacker_movement";
                    movementVO = RuntimeManager.CreateInstance(movementVO_stringE);
                    movementVO.start();
                    break;
            }
        } else {
            // A blocked call plays nothing and leaves movementVO unchanged.
            return;
        }
    }

    //speak on character selection
    public static void AudioVoCharacterSelection(string characterType, Vector3 characterLocation) {

        // Logs the shared gate counter i, not the character type.
        Debug.Log(i);
        FMOD.Studio.PLAYBACK_STATE moveCheck;


        // Mirror of the movement gate: the selection voice is skipped while the latest movement
        // line is STOPPING.
        movementVO.getPlaybackState(out moveCheck);

        bool moveCheckBool = moveCheck == FMOD.Studio.PLAYBACK_STATE.STOPPING;
        bool moveCheck2 = !moveCheckBool;

        if (moveCheck2) {

            switch (characterType) {
                case "Prophet":
                    string selectionVO_string = "event:/VO/Characters/Prophet/gameplay/selection/prophet_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string);
                    // Gate trace: the first Prophet, ElionAtStart or Eljon selection sees i == 0,
                    // so its instance is created but not started and i becomes 1. From then on
                    // these selections start normally. Selecting ElionAtStart first also silences
                    // nothing for a later Prophet selection.
                    if (i > 0) {
                        selectionVO.start();
                    } else {
                        i++;
                    }
                    break;

                case "Hacker":
                    string selectionVO_string2 = "event:/VO/Characters/Hacker/gameplay/selection/hacker_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string2);
                    selectionVO.start();
                    break;

                case "Purifier":
                    string selectionVO_string3 = "event:/VO/Characters/Shooter/gameplay/selection/shooter_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string3);
                    selectionVO.start();
                    break;

                case "AscendedOne":
                    string selectionVO_string4 = "event:/VO/Characters/AscendentOne/gameplay/selection/ascendentOne_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string4);
                    selectionVO.start();
                    break;

                case "ModelCitizen":
                    string selectionVO_string5 = "event:/VO/Characters/CitizenMale/gameplay/selection/citizenMale_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string5);
                    selectionVO.start();
                    break;

                case "Preacher":
                    string selectionVO_string7 = "event:/VO/Characters/Preacher/gameplay/selection/preacher_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string7);
                    selectionVO.start();
                    break;

                case "Priest":
                    string selectionVO_string8 = "event:/VO/Characters/Priestes/gameplay/selection/priestes_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string8);
                    selectionVO.start();
                    break;

                case "GodsWarrior":
                    string selectionVO_string10 = "event:/VO/Characters/GodsWarrior/gameplay/selection/godsWarrior_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string10);
                    selectionVO.start();
                    break;

                case "Penitent":
                    string selectionVO_string11 = "event:/VO/Characters/Penitent/gameplay/selection/penitent_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string11);
                    selectionVO.start();
                    break;

                case "DefenderOfFaith":
                    string selectionVO_string12 = "event:/VO/Characters/DefendersOfFaith/gameplay/selection/DefendersOfFaith_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string12);
                    selectionVO.start();
                    break;

                case "Turret":
                    string selectionVO_string14 = "event:/VO/Characters/Turret/turret_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string14);
                    selectionVO.start();
                    break;

                case "ElionAtStart":
                    string selectionVO_string15 = "event:/VO/Characters/ElionAtStart/selection/elionAtStart_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string15);
                    if (i > 0) {
                        selectionVO.start();
                    } else {
                        i++;
                    }
                    break;

                case "ScanningDrone":
                    // Uses the drone movement path for selection. Several types also share events
                    // here: Phreak with Hacker, Shirin with Worshiper, and Eljon with Prophet.
                    string selectionVO_string16 = "event:/VO/Characters/Turret/drone_movement";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string16);
                    selectionVO.start();
                    break;

                case "Confessor":
                    string selectionVO_string17 = "event:/VO/Characters/Confessor/gameplay/selection/confessor_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string17);
                    selectionVO.start();
                    break;

                case "Martyr":
                    string selectionVO_string18 = "event:/VO/Characters/Martyr/gameplay/selection/martyr_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_string18);
                    selectionVO.start();
                    break;

                case "Worshiper":
                    string selectionVO_stringA = "event:/VO/Characters/Devoter/gameplay/selection/devoter_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_stringA);
                    selectionVO.start();
                    break;

                case "Eljon":
                    string selectionVO_stringB = "event:/VO/Characters/Prophet/gameplay/selection/prophet_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_stringB);
                    if (i > 0) {
                        selectionVO.start();
                    } else {
                        i++;
                    }
                    break;

                case "WomanCitizen":
                    string selectionVO_stringC = "event:/VO/Characters/CitizenFemale/gameplay/selection/citizenFemale_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_stringC);
                    selectionVO.start();
                    break;

                

                case "Shirin":
                    string selectionVO_stringD = "event:/VO/Characters/Devoter/gameplay/selection/devoter_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_stringD);
                    selectionVO.start();
                    break;

                case "FalinAtStart":
                    string selectionVO_stringE = "event:/VO/Characters/Falin/gameplay/selection/falin_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_stringE);
                    selectionVO.start();
                    break;

                case "Phreak":
                    string selectionVO_stringF = "event:/VO/Characters/Hacker/gameplay/selection/hacker_selection";
                    selectionVO = RuntimeManager.CreateInstance(selectionVO_stringF);
                    selectionVO.start();
                    break;
            }
        } else {
            return;
        }
    }

    //speak on character attack
    public static void AudioVoCharacterAttack(string characterType, Vector3 characterLocation) {

            // Attack voice per type. Hacker and ModelCitizen are explicit empty cases. Eljon
            // shares the Prophet line and Shirin shares the Worshiper (Devoter) line.
            switch (characterType) {
                case "Prophet":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Prophet/gameplay/attack/prophet_attack", characterLocation);
                    break;

                case "Hacker":
                    break;

                case "Purifier":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Shooter/gameplay/attack/shooter_attack", characterLocation);
                    break;

                case "AscendedOne":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/AscendentOne/gameplay/attack/ascendentOne_attack", characterLocation);
                    break;

                case "ModelCitizen":
                    break;

                case "Priest":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Priestes/gameplay/attack/priestes_attack", characterLocation);
                    break;

                case "GodsWarrior":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/GodsWarrior/gameplay/attack/godsWarrior_attack", characterLocation);
                    break;

                case "DefenderOfFaith":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/DefendersOfFaith/gameplay/attack/DefendersOfFaith_attack", characterLocation);
                    break;

                case "Penitent":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Penitent/gameplay/attack/penitent_attack", characterLocation);
                    break;

                case "ElionAtStart":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/ElionAtStart/attack/elionAtStart_attack", characterLocation);
                    break;

                case "Confessor":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Confessor/gameplay/attack/confessor_attack", characterLocation);
                    break;

                case "Martyr":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Martyr/gameplay/attack/martyr_attack", characterLocation);
                    break;

                case "Worshiper":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Devoter/gameplay/attack/devoter_attack", characterLocation);
                    break;

                case "Eljon":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Prophet/gameplay/attack/prophet_attack", characterLocation);
                    break;

               

                case "Shirin":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Devoter/gameplay/attack/devoter_attack", characterLocation);
                    break;

                    case "FalinAtStart":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Falin/gameplay/attack/falin_attack", characterLocation);
                    break;

            }
    }

    //speak on character creation
    public static void AudioVoCharacterCreation(string characterType, Vector3 characterLocation) {

        FMOD.Studio.PLAYBACK_STATE massCreationCheck;


        // The creation voice is skipped while the latest mass-creation voice is STOPPING, using
        // the same state check as the movement and selection voices.
        massCreationVO.getPlaybackState(out massCreationCheck);

        bool massCreationCheckBool = massCreationCheck == FMOD.Studio.PLAYBACK_STATE.STOPPING;
        bool massCreationCheck2 = !massCreationCheckBool;

        if (massCreationCheck2) {
            switch (characterType) {
                // Prophet and ModelCitizen are explicit empty cases, and Eljon and ElionAtStart
                // are not listed, so they play nothing either.
                case "Prophet":

                    break;

                case "Hacker":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Hacker/gameplay/creation/hacker_creation", characterLocation);
                    break;

                case "Purifier":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Shooter/gameplay/creation/shooter_creation", characterLocation);
                    break;

                case "AscendedOne":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/AscendentOne/gameplay/creation/ascendentOne_creation", characterLocation);
                    break;

                case "ModelCitizen":

                    break;

                case "Preacher":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Preacher/gameplay/creation/preacher_creation", characterLocation);
                    break;

                case "Priest":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Priestes/gameplay/creation/priestes_creation", characterLocation);
                    break;

                case "GodsWarrior":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/GodsWarrior/gameplay/creation/godsWarrior_creation", characterLocation);
                    break;

                case "DefenderOfFaith":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/DefendersOfFaith/gameplay/creation/DefendersOfFaith_creation", characterLocation);
                    break;

                case "Penitent":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Penitent/gameplay/creation/penitent_creation", characterLocation);
                    break;

                case "Confessor":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Confessor/gameplay/creation/confessor_creation", characterLocation);
                    break;

                case "Martyr":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Martyr/gameplay/creation/martyr_creation", characterLocation);
                    break;

                case "Worshiper":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Devoter/gameplay/creation/devoter_creation", characterLocation);
                    break;

              

                case "Shirin":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Devoter/gameplay/creation/devoter_creation", characterLocation);
                    break;

            }
    }
    }

    //speak on character mass creation
    public static void AudioVoCharacterMassCreation(string characterType, Transform characterLocation, Rigidbody r) {

        // Only these four types have a mass-creation voice. Each case replaces massCreationVO and
        // attaches the instance to the transform, which the creation gate then reads.
        switch (characterType) {
            case "GodsWarrior":
                string massCreationVO_string = "event:/VO/Characters/GodsWarrior/gameplay/creation/godsWarrior_massCreation";
                massCreationVO = RuntimeManager.CreateInstance(massCreationVO_string);
                RuntimeManager.AttachInstanceToGameObject(massCreationVO, characterLocation, r);
                massCreationVO.start();
                break;

            case "DefenderOfFaith":
                string massCreationVO_string2 = "event:/VO/Characters/DefendersOfFaith/gameplay/creation/DefendersOfFaith_massCreation";
                massCreationVO = RuntimeManager.CreateInstance(massCreationVO_string2);
                RuntimeManager.AttachInstanceToGameObject(massCreationVO, characterLocation, r);
                massCreationVO.start();
                break;

            case "Penitent":
                string massCreationVO_string3 = "event:/VO/Characters/Penitent/gameplay/creation/penitent_massCreation";
                massCreationVO = RuntimeManager.CreateInstance(massCreationVO_string3);
                RuntimeManager.AttachInstanceToGameObject(massCreationVO, characterLocation, r);
                massCreationVO.start();
                break;

            case "Confessor":
                string massCreationVO_string4 = "event:/VO/Characters/Confessor/gameplay/creation/confessor_massCreation";
                massCreationVO = RuntimeManager.CreateInstance(massCreationVO_string4);
                RuntimeManager.AttachInstanceToGameObject(massCreationVO, characterLocation, r);
                massCreationVO.start();
                break;

        }
    }

    //speak on character upgrade
    public static void AudioVoCharacterUpgrade(string characterType, Vector3 characterLocation) {

            // Upgrade voice per type. Prophet, AscendedOne and ModelCitizen are explicit empty
            // cases.
            switch (characterType) {
                case "Prophet":

                    break;

                case "Hacker":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Hacker/gameplay/upgrade/hacker_upgrade", characterLocation);
                    break;

                case "Purifier":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Shooter/gameplay/upgrade/shooter_upgrade", characterLocation);
                    break;

                case "AscendedOne":

                    break;

                case "ModelCitizen":

                    break;

                case "Preacher":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Preacher/gameplay/upgrade/preacher_upgrade", characterLocation);
                    break;

                case "GodsWarrior":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/GodsWarrior/gameplay/upgrade/godsWarrior_upgrade", characterLocation);
                    break;

                case "DefenderOfFaith":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/DefendersOfFaith/gameplay/upgrade/DefendersOfFaith_upgrade", characterLocation);
                    break;

                case "Penitent":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Penitent/gameplay/upgrade/penitent_upgrade", characterLocation);
                    break;


            }
    }


    //speak on character conversion
    public static void AudioVoCharacterConversion(string characterType, Vector3 characterLocation) {

            // Conversion voice per type. Priest is an explicit empty case, and Shirin reuses the
            // Worshiper (Devoter) line.
            switch (characterType) {
                case "Hacker":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Hacker/gameplay/conversion/hacker_convertion", characterLocation);
                    break;

                case "Purifier":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Shooter/gameplay/conversion/shooter_conversion", characterLocation);
                    break;

                case "AscendedOne":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/AscendentOne/gameplay/conversion/ascendentOne_convertion", characterLocation);
                    break;

                case "ModelCitizen":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/CitizenMale/gameplay/conversion/citizenMale_conversion", characterLocation);
                    break;

                case "WomanCitizen":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/CitizenFemale/gameplay/conversion/citizenFemale_conversion", characterLocation);
                    break;

                case "Preacher":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Preacher/gameplay/conversion/preacher_conversion", characterLocation);
                    break;

                case "Priest":
                    break;

                case "GodsWarrior":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/GodsWarrior/gameplay/conversion/godsWarrior_conversion", characterLocation);
                    break;

                case "DefenderOfFaith":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/DefendersOfFaith/gameplay/conversion/DefendersOfFaith_conversion", characterLocation);
                    break;

                case "Penitent":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Penitent/gameplay/conversion/penitent_conversion", characterLocation);
                    break;

                case "Confessor":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Confessor/gameplay/conversion/confessor_conversion", characterLocation);
                    break;

                case "Martyr":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Martyr/gameplay/conversion/martyr_conversion", characterLocation);
                    break;

                case "Worshiper":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Devoter/gameplay/conversion/devoter_conversion", characterLocation);
                    break;

               
                case "Shirin":
                    RuntimeManager.PlayOneShot("event:/VO/Characters/Devoter/gameplay/conversion/devoter_conversion", characterLocation);
                    break;

            
            }
    }



    //music functions

    public static void AddGameplayMusicToList() {

        // Appends without clearing, so each call adds another 15 paths. Two calls give 30 entries,
        // with each path twice. The random choice in StartGameplayMusic2 then still picks each
        // track with equal chance.
        gameplayMusicList.Add("event:/MUSIC/wo_12_new");
        gameplayMusicList.Add("event:/MUSIC/wo_28_new");
        gameplayMusicList.Add("event:/MUSIC/wo_5_new");
        gameplayMusicList.Add("event:/MUSIC/wo_8_new");
        gameplayMusicList.Add("event:/MUSIC/wo_10_new");
        gameplayMusicList.Add("event:/MUSIC/wo_18_new");
        gameplayMusicList.Add("event:/MUSIC/wo_22_new");
        gameplayMusicList.Add("event:/MUSIC/wo_32_new");
        gameplayMusicList.Add("event:/MUSIC/wo_23_new");
        gameplayMusicList.Add("event:/MUSIC/wo_36c_new");
        gameplayMusicList.Add("event:/MUSIC/wo_33_new");
        gameplayMusicList.Add("event:/MUSIC/wo_29_new");
        gameplayMusicList.Add("event:/MUSIC/wo_11_new");
        gameplayMusicList.Add("event:/MUSIC/wo_35_new");
        gameplayMusicList.Add("event:/MUSIC/wo_9_new");

    }

    public static void ChangeMusic2(int musCounter) {
        // The current track is stopped with fade-out before the switch. A number with no case
        // therefore leaves gameplay music stopped, and gameplayMusicPar still points at the
        // stopped track.
        StopGameplayMusic2();
        // Cases 0 to 7 play fields Ev1 to Ev8 in order. Case 9 plays Ev10, 11 plays Ev13, 13 plays
        // Ev14 and 15 plays Ev3. For example, ChangeMusic2(8) stops the music and starts nothing.
        switch (musCounter) {

            case 0:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv1M1);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv1M1);
            gameplayMusic.start();
            break;

            case 1:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv2M1);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv2M1);
            gameplayMusic.start();
            break;

            case 2:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv3M2);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv3M2);
            gameplayMusic.start();
            break;

            case 3:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv4M2);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv4M2);
            gameplayMusic.start();
            break;

            case 4:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv5M3);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv5M3);
            gameplayMusic.start();
            break;

            case 5:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv6M3);
             gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
             Debug.Log(gameplay_musicEv6M3); 
             gameplayMusic.start();
             break;

            case 6:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv7M4);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv7M4);
            gameplayMusic.start();
            break;

            case 7:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv8M4);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv8M4);
            gameplayMusic.start();
            break;
            
            // The case numbers jump from 7 to 9, 11, 13 and 15. Numbers 8, 10, 12, 14 and any
            // above 15 or below 0 start nothing.
            case 9:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv10M5);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv10M5);
            gameplayMusic.start();
            break;

            // Case 11 plays gameplay_musicEv13M7, not gameplay_musicEv12M7, and logs that path.
            case 11:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv13M7);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv13M7);
            gameplayMusic.start();
            break;

            case 13:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv14M8);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv14M8);
            gameplayMusic.start();
            break;

            // Case 15 plays the same track as case 2.
            case 15:
            gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv3M2);
            gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
            Debug.Log(gameplay_musicEv3M2);
            gameplayMusic.start();
            break;

		


        }

    }

    public static void ChangeMusic2(EMusic music) {
        // Passes the enum's integer value into the int overload, so the enum's values must line up
        // with the case numbers above.
        ChangeMusic2((int)music);
    }

    /// <summary>
    /// Unlike ChangeMusic2, this does not stop the current gameplay track first. A named scene
    /// starts a new instance alongside any earlier one, and only the newest can then be stopped.
    /// </summary>
    public static void StartGameplayMusic2(string sceneName) {

     // Random.Range with int arguments never returns the upper bound, so trackIndex is a valid index for
     // any non-empty list. If the list is empty, trackIndex is 0, and the skirmish cases below throw when
     // they index it. AddGameplayMusicToList must run before a skirmish scene starts.
     int trackIndex = UnityEngine.Random.Range(0, gameplayMusicList.Count); //<- this just outputs a random number (starts at 0 but won't reach count)

        switch (sceneName) {

            // Creates nothing: it fetches the parameter of the existing gameplayMusic handle and
            // starts that instance again. Before any music was created, the handle is the default
            // value.
            case "TestingSceneNew":
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 1":
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv1M1);
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 2":
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv3M2);
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 3":
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv5M3);
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 4":
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv7M4);
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 5":
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv9M5);
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 6":
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv11M6);
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 7":
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv12M7);
                // The parameter name here begins with a lowercase letter, unlike the other cases.
                // ChangeMusicIntensity writes to whatever handle this lookup fills in.
                gameplayMusic.getParameter("intensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 8":
                // Mission 8 plays the same track as Mission 6, gameplay_musicEv11M6.
                // gameplay_musicEv14M8 is reached only through ChangeMusic2 case 13.
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv11M6);
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;
		
            // Like TestingSceneNew, this case reuses the existing gameplayMusic handle instead of
            // creating a new instance.
            case "Mission 8 PAX":
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            case "Mission 9":
                gameplayMusic = RuntimeManager.CreateInstance(gameplay_musicEv15M9);
                gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
                gameplayMusic.start();
                break;

            // The three skirmish scenes pick a random track from gameplayMusicList, using the trackIndex
            // computed above.
            case "Mission3Skirmish":
              gameplayMusic = RuntimeManager.CreateInstance(gameplayMusicList[trackIndex]);
              gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
              gameplayMusic.start();
                break;

            case "Mission5Skirmish":
              gameplayMusic = RuntimeManager.CreateInstance(gameplayMusicList[trackIndex]);
              gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
              gameplayMusic.start();
                break;

            case "Mission8Skirmish":
              gameplayMusic = RuntimeManager.CreateInstance(gameplayMusicList[trackIndex]); 
              gameplayMusic.getParameter("IntensityNew", out gameplayMusicPar);
              gameplayMusic.start();
                break;

        }
    }

    public static void ChangeMusicIntensity(float MusInt) {
        // Writes to the handle from the last music start or change. Typical values depend on the
        // event's parameter range as set in FMOD Studio. An unknown scene name in
        // StartGameplayMusic2 leaves the old handle here.
        gameplayMusicPar.setValue(MusInt);
    }

    public static void StartPauseSnapshot()
   {
     // Pauses story VO before the snapshot starts. StopPauseSnapshot resumes the same storyVO
     // handle, so a story line that starts while the menu is open is the one that gets resumed.
     storyVO.setPaused(true);
     pauseSnap = RuntimeManager.CreateInstance(pauseSnapshot);
     pauseSnap.start();
   }

   public static void StopPauseSnapshot()
   {
     // Resumes story VO and fades the snapshot out, acting on the last handles stored by
     // StartPauseSnapshot and AudioVOPlayStoryVO.
     storyVO.setPaused(false);
     pauseSnap.stop(STOP_MODE.ALLOWFADEOUT);
   }


    public static void StartSlowMoSnapshot()
   {
     // Each call creates a new snapshot instance. Two starts without a stop leave the first one
     // active with no handle.
     slowSnap = RuntimeManager.CreateInstance(slowMoSnapshot);
     slowSnap.start();
   }

   public static void StopSlowMoSnapshot()
   {
     slowSnap.stop(STOP_MODE.ALLOWFADEOUT);
   }

    public static void ChangeMusicIntensity2(float MusInt) {
        // Same operation as ChangeMusicIntensity, on the same parameter handle.
        gameplayMusicPar.setValue(MusInt);
    }

    public static bool DoesZamulaczIsPlaying() {
        PLAYBACK_STATE state;
        zamulaczMusic.getPlaybackState(out state);
        // Returns true only in the STARTING state. A track that has moved on to PLAYING gives
        // false, as does an unset handle whose call fails and leaves the default state.
        return state == FMOD.Studio.PLAYBACK_STATE.STARTING;
    }

    public static void StartLobbyMusic2() {
        // Each call creates and starts a new lobby instance, replacing the handle that
        // StopLobbyMusic2 uses.
        lobbyMusic = RuntimeManager.CreateInstance(lobby_musicEv);
        lobbyMusic.start();
    }

    public static void StartZamulaczMusic2() {
        // Same pattern for the zamulacz track. DoesZamulaczIsPlaying and StopZamulaczMusic2 read
        // this handle.
        zamulaczMusic = RuntimeManager.CreateInstance(zamulacz_musicEv);
        zamulaczMusic.start();
    }
    public static void StopZamulaczMusic2() {
        zamulaczMusic.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public static void StopGameplayMusic2() {
        // ChangeMusic2 also calls this before switching tracks. It stops only the instance held in
        // gameplayMusic.
        gameplayMusic.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public static void StopLobbyMusic2() {
        lobbyMusic.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public static void StartAmbient() {
        // Replaces the ambient handle. Calling this twice without StopAmbient leaves the first
        // loop running with no handle.
        ambient = RuntimeManager.CreateInstance(ambientEv);
        ambient.start();
    }

    public static void StopAmbient() {
        ambient.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public static void MuteVOVCA() {
        // Mutes the global VO bus by path, not a VCA. UnMuteVOVCA undoes it.
        RuntimeManager.GetBus(globalVO_string).setMute(true);
    }

    public static void MuteMASTERVCA() {
        // Mutes the master bus, which silences everything routed through it.
        RuntimeManager.GetBus(master_string).setMute(true);
    }

    public static void UnMuteVOVCA() {
        RuntimeManager.GetBus(globalVO_string).setMute(false);
    }

    public static void MuteSFXVCA() {
        // Bus mutes are separate from VCA volumes, so muting keeps the stored SFX VCA volume that
        // GetSfxVolume reports.
        RuntimeManager.GetBus(SFX_string).setMute(true);
    }

    public static void UnMuteSFXVCA() {
        RuntimeManager.GetBus(SFX_string).setMute(false);
    }

    public static void MuteStoryVOVCA() {
        // Story VO bus mute. UnMuteStoryVOVCA reverses it.
        RuntimeManager.GetBus(storyVO_string).setMute(true);
    }

    public static void UnMuteStoryVOVCA() {
        RuntimeManager.GetBus(storyVO_string).setMute(false);
    }



    public static void SetMasterVolume(float volume) {
        // FMOD VCA volume is a linear gain where 0 is silent and 1 leaves the level unchanged.
        // Each setter looks up its VCA by path on every call.
        RuntimeManager.GetVCA(masterVCA_string).setVolume(volume);
    }
    public static void SetSfxVolume(float volume) {
        RuntimeManager.GetVCA(sfxVCA_string).setVolume(volume);
    }

    /// <summary>
    /// Writes the VO VCA. Its matching getter is GetBarksVolume, because GetVoVolume reads the
    /// story VO VCA.
    /// </summary>
    public static void SetVoVolume(float volume) {
        RuntimeManager.GetVCA(voVCA_string).setVolume(volume);
    }

    public static void SetVoiceDialogueVolume(float volume) {
        // Writes the story VO VCA, which GetVoVolume reads back.
        RuntimeManager.GetVCA(storyVOVCA_string).setVolume(volume);
    }

    public static void SetGlobalVOVolume(float volume) {
        RuntimeManager.GetVCA(globalVOVCA_string).setVolume(volume);
    }

    public static void SetMusicVolume(float volume) {
        RuntimeManager.GetVCA(musicVCA_string).setVolume(volume);
    }

    public static void SetUiVolume(float volume) {
        RuntimeManager.GetVCA(uiVCA_string).setVolume(volume);
    }


    public static float GetMasterVolume() {
        float volume;
        float finalVolume;
        // FMOD fills volume with the level last set and finalVolume with the level after
        // automation and modulation. Only the first is returned, so every getter reports what the
        // matching setter wrote.
        RuntimeManager.GetVCA(masterVCA_string).getVolume(out volume, out finalVolume);

        return (volume);
    }

    public static float GetSfxVolume() {
        float volume;
        float finalVolume;
        RuntimeManager.GetVCA(sfxVCA_string).getVolume(out volume, out finalVolume);

        return (volume);
    }

    public static float GetVoVolume() {
        float volume;
        float finalVolume;
        // Reads the story VO VCA, which SetVoiceDialogueVolume writes, not the VO VCA that
        // SetVoVolume writes.
        RuntimeManager.GetVCA(storyVOVCA_string).getVolume(out volume, out finalVolume);

        return (volume);
    }

    public static float GetBarksVolume() {
        float volume;
        float finalVolume;
        // Reads the VO VCA that SetVoVolume writes.
        RuntimeManager.GetVCA(voVCA_string).getVolume(out volume, out finalVolume);

        return (volume);
    }

    public static float GetGlobalVOVolume() {
        float volume;
        float finalVolume;
        RuntimeManager.GetVCA(globalVOVCA_string).getVolume(out volume, out finalVolume);

        return (volume);
    }

    public static float GetMusicVolume() {
        float volume;
        float finalVolume;
        RuntimeManager.GetVCA(musicVCA_string).getVolume(out volume, out finalVolume);

        return (volume);
    }

    public static float GetUiVolume() {
        float volume;
        float finalVolume;
        RuntimeManager.GetVCA(uiVCA_string).getVolume(out volume, out finalVolume);

        return (volume);
    }


    public static void StopAllEvents()
    {
         // Fades out every event routed through the master bus, including the loops and music held
         // in static fields. Those fields keep their handles, so later stop or parameter calls
         // still target the stopped instances.
         MasterBUS.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
    }

    public static void AudioSfxHQExplosion(Vector3 characterLocation)
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Global/temple_explosion", characterLocation);
    }


    public static void changeDyingParameter(float dyingPar)
    { 
        // Writes to the parameter of the most recent dying instance only. Earlier dying instances
        // keep their values. The value is logged.
        characterIsDyingPar.setValue(dyingPar);
        Debug.Log(dyingPar);
    }

    

    public static void AudioUIVOCharacterIsDying(string character) {
        // Each case creates one shared dying event and sets its parameter before start. Prophet
        // and Eljon get 1, both Falin types get 2, Shirin gets 3 and Phreak gets 4. Other strings
        // play nothing.
        switch (character) {
            case "Prophet":
                characterIsDyingEv = RuntimeManager.CreateInstance(characterIsDying_string);
                // The handle is fetched from the new instance first, so the value is set on the
                // instance that is about to start.
     	        characterIsDyingEv.getParameter("isDyingParameter", out characterIsDyingPar);
                characterIsDyingPar.setValue(1);
                characterIsDyingEv.start();
                Debug.Log("prophet is dying");
                break;

            case "Eljon":
                characterIsDyingEv = RuntimeManager.CreateInstance(characterIsDying_string);
     	        characterIsDyingEv.getParameter("isDyingParameter", out characterIsDyingPar);
                characterIsDyingPar.setValue(1);
                characterIsDyingEv.start();
                Debug.Log("prophet is dying");
                break;

            case "ElionAtStart":
                // ElionAtStart plays the generic units-under-attack line instead of the dying
                // event, and leaves the dying handles unchanged.
                AudioVoUnitsUnderAttack();
                break;

            case "FalinRessurected":
                characterIsDyingEv = RuntimeManager.CreateInstance(characterIsDying_string);
     	        characterIsDyingEv.getParameter("isDyingParameter", out characterIsDyingPar);
                characterIsDyingPar.setValue(2);
                characterIsDyingEv.start();
                Debug.Log("falin is dying");
                break;

            case "FalinAtStart":
                characterIsDyingEv = RuntimeManager.CreateInstance(characterIsDying_string);
     	        characterIsDyingEv.getParameter("isDyingParameter", out characterIsDyingPar);
                characterIsDyingPar.setValue(2);
                characterIsDyingEv.start();
                Debug.Log("falin is dying");
                break;

            case "Shirin":
                characterIsDyingEv = RuntimeManager.CreateInstance(characterIsDying_string);
     	        characterIsDyingEv.getParameter("isDyingParameter", out characterIsDyingPar);
                characterIsDyingPar.setValue(3);
                characterIsDyingEv.start();
                Debug.Log("shereen is dying");
                break;

            case "Phreak":
                characterIsDyingEv = RuntimeManager.CreateInstance(characterIsDying_string);
     	        characterIsDyingEv.getParameter("isDyingParameter", out characterIsDyingPar);
                characterIsDyingPar.setValue(4);
                characterIsDyingEv.start();
                Debug.Log("phreak is dying");
                break;

            

        }
    }

    public static void AudioUIVOCharacterIsUnderAttack(string character) {
        // Same character-to-value mapping as the dying method, applied to the under-attack event
        // and its parameter. The log texts are copied from the dying method and still say "is
        // dying".
        switch (character) {
            case "Prophet":
                characterIsUnderAttackEv = RuntimeManager.CreateInstance(characterIsUnderAttack_string);
                // As in the dying VO, the new instance's parameter handle is fetched before the
                // value is written.
     	        characterIsUnderAttackEv.getParameter("isUnderAttackParameter", out characterIsUnderAttackPar);
                characterIsUnderAttackPar.setValue(1);
                characterIsUnderAttackEv.start();
                Debug.Log("prophet is dying");
                break;

            case "Eljon":
                characterIsUnderAttackEv = RuntimeManager.CreateInstance(characterIsUnderAttack_string);
     	        characterIsUnderAttackEv.getParameter("isUnderAttackParameter", out characterIsUnderAttackPar);
                characterIsUnderAttackPar.setValue(1);
                characterIsUnderAttackEv.start();
                Debug.Log("prophet is dying");
                break;

            case "ElionAtStart":
                // Plays the same generic units-under-attack voice line as the dying method's
                // ElionAtStart case.
                AudioVoUnitsUnderAttack();
                break;

            case "FalinRessurected":
                characterIsUnderAttackEv = RuntimeManager.CreateInstance(characterIsUnderAttack_string);
     	        characterIsUnderAttackEv.getParameter("isUnderAttackParameter", out characterIsUnderAttackPar);
                characterIsUnderAttackPar.setValue(2);
                characterIsUnderAttackEv.start();
                Debug.Log("falin is dying");
                break;

            case "FalinAtStart":
                characterIsUnderAttackEv = RuntimeManager.CreateInstance(characterIsUnderAttack_string);
     	        characterIsUnderAttackEv.getParameter("isUnderAttackParameter", out characterIsUnderAttackPar);
                characterIsUnderAttackPar.setValue(2);
                characterIsUnderAttackEv.start();
                Debug.Log("falin is dying");
                break;

            case "Shirin":
                characterIsUnderAttackEv = RuntimeManager.CreateInstance(characterIsUnderAttack_string);
     	        characterIsUnderAttackEv.getParameter("isUnderAttackParameter", out characterIsUnderAttackPar);
                characterIsUnderAttackPar.setValue(3);
                characterIsUnderAttackEv.start();
                Debug.Log("shereen is dying");
                break;

            case "Phreak":
                characterIsUnderAttackEv = RuntimeManager.CreateInstance(characterIsUnderAttack_string);
     	        characterIsUnderAttackEv.getParameter("isUnderAttackParameter", out characterIsUnderAttackPar);
                characterIsUnderAttackPar.setValue(4);
                characterIsUnderAttackEv.start();
                Debug.Log("phreak is dying");
                break;

            

        }
    }

    public static void AudioSfxStartSlowMotion() {
       // The snapshot starts first, then the start effect plays. The one-shot is fire-and-forget,
       // so only the snapshot needs the matching stop.
       StartSlowMoSnapshot();
        RuntimeManager.PlayOneShot("event:/SFX/Enviro/Elements/slowMoEffect_start");
        
    }

    public static void AudioSfxStopSlowMotion() {
        // Stops the last stored slow-motion snapshot with fade-out, then plays the closing
        // one-shot.
        StopSlowMoSnapshot();
        RuntimeManager.PlayOneShot("event:/SFX/Enviro/Elements/slowMoEffect_stop");
        
    }

    public static void AudioSfxSectorDanger() {
        // Plays the sector warning from the VO tree and logs each call.
        RuntimeManager.PlayOneShot("event:/VO/Global/sectorDanger");
        Debug.Log("sectorDanger");
        
    }

    public static void AudioSfxUIClickDogma()
    {
        // Lobby click sound. The name refers to dogma selection, but the call plays only this UI
        // event.
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_Lobby_MouseDown");
    }

    public static void AudioSfxUIBuySelectedDogmas()
    {
        RuntimeManager.PlayOneShot("event:/SFX/UI/UI_Buy_Dogmas");
    }

    public static void AudioSfxStartBuildingCapture(Vector3 characterLocation) {
        // Capture-start one-shot at the given position. No matching stop sound or loop handle
        // exists in this class.
        RuntimeManager.PlayOneShot("event:/SFX/Enviro/Buildings/capture_start", characterLocation);
    }

    public static void AudioSfxUnlockSkill() {
        // Global VO one-shot with no position, played from the VO tree rather than the UI tree.
        RuntimeManager.PlayOneShot("event:/VO/Global/unlock_skill");
    }

}
}
