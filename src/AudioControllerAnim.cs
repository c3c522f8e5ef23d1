/*
 * Plays character sounds through FMOD Studio. Most methods fire a one-shot event with a fixed path
 * at this object's current position. The one exception is the praying sound, which uses a static
 * pair of methods sharing the static devoterPraying handle. AudioSfxStartPraying creates, attaches
 * and starts an instance, and AudioSfxStopPraying stops whatever instance that handle holds, so a
 * stop is only meaningful after a start. Because the handle is static, every component shares it,
 * and a second start replaces the stored handle with the newer instance.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class AudioControllerAnim : MonoBehaviour
{
    /// <summary>
    /// Event path that AudioSfxStartPraying turns into the instance stored in devoterPraying.
    /// </summary>
    public static string prayingEv_string = "event:/SFX/Characters/Devoter/devoter_praying";

    public static EventInstance hackerHacking;
    /// <summary>
    /// Holds the instance from the most recent AudioSfxStartPraying call, and is what
    /// AudioSfxStopPraying acts on.
    /// </summary>
    public static EventInstance devoterPraying;

    void Start()
    {

    }

    void Update()
    {

    }

    public void AudioEventPlay(string path)
    {
        // The position is sampled once at call time, so the one-shot stays where the object was
        // and does not follow it.
        RuntimeManager.PlayOneShot(path, GetComponent<Transform>().position);
    }

    public void AudioInstancePlay(string path)
    {

    }
    public void AudioInstanceStop()
    {
    }



    public void AudioSfxPenitentAreaAttck()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Penitent/penitent_areaAttack", GetComponent<Transform>().position);
    }

    public void AudioSfxPenitentIdle()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Penitent/penitent_selfAttack", GetComponent<Transform>().position);
    }

    public void AudioSfxTurretAttack()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Hacker/turret_attack", GetComponent<Transform>().position);
    }

    public void AudioSfxAscendedOneBuidUp()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/AscendentOne/ascendedOne_buildUp", GetComponent<Transform>().position);
    }

    public void AudioSfxAscendedOneAttack()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/AscendentOne/ascendedOne_attack", GetComponent<Transform>().position);
    }

    public void AudioSfxCorpoShooterReload()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/CorporationPolice/corpoShooter_reload", GetComponent<Transform>().position);
    }

    public void AudioSfxHackerHacking()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Hacker/hacker_hackingNEW", GetComponent<Transform>().position);
    }

    public void AudioSfxHackerStartHacking()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/Hacker/hacker_hackingStart", GetComponent<Transform>().position);
    }

    public void AudioSfxAscendedOneWalkServo()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/AscendentOne/ascendedOne_walk_servo", GetComponent<Transform>().position);
    }

    public void AudioSfxAscendedOneWalkHit()
    {
        RuntimeManager.PlayOneShot("event:/SFX/Characters/AscendentOne/ascendedOne_walk_hit", GetComponent<Transform>().position);
    }

    public static void AudioSfxStartPraying(Transform characterLocation, Rigidbody r)
    {
        devoterPraying = RuntimeManager.CreateInstance(prayingEv_string);
        // Attaching keeps the instance's 3D position on characterLocation as it moves, and the
        // Rigidbody supplies velocity for the event.
        RuntimeManager.AttachInstanceToGameObject(devoterPraying, characterLocation, r);
        devoterPraying.start();

        Debug.Log("praying started");
    }

    public static void AudioSfxStopPraying()
    {
        // ALLOWFADEOUT lets the event finish its fade rather than cutting off at once.
        devoterPraying.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        Debug.Log("praing stopped");
    }


}
