/*
 * Keeps the audio system's volumes in step with the user's settings. The constructor subscribes to
 * settings-change events and then applies every volume once, so audio matches the settings from
 * the start. Each change event carries a single setting, which is routed to the one
 * AudioController setter it affects. ESetting.All reapplies them all.
 */
namespace Cult
{
    internal class SoundsController
    {
        public SoundsController(UserSettings userSettings)
        {
            // The settings object stays the only source of volume values; every update reads it
            // again rather than caching numbers.
            this.UserSettings = userSettings;
            this.UserSettings.OnSettingsChanged += UpdateSounds;
            // Applied after subscribing, so values set before construction also reach the audio
            // system.
            this.UpdateAllSounds();
        }

        private UserSettings UserSettings { get; }
        
        private void UpdateSounds(ESetting setting)
        {
            // Settings not listed here are ignored; only ESetting.All triggers a full refresh.
            switch (setting)
            {
                case ESetting.MasterVolume:
                    this.UpdateMasterVolume();
                    break;
                case ESetting.MusicVolume:
                    this.UpdateMusicVolumes();
                    break;
                case ESetting.GameplaySfxVolume:
                    this.UpdateSfxVolumes();
                    break;
                case ESetting.VoiceVolume:
                    this.UpdateVoiceVolumes();
                    break;
                case ESetting.DialogVolume:
                    this.UpdateVoiceDialogueVolumes();
                    break;
                case ESetting.InterfaceSounds:
                    this.UpdateInterfaceSounds();
                    break;
                case ESetting.All:
                    this.UpdateAllSounds();
                    break;
            }
        }

        private void UpdateMasterVolume()
        {
            // The master value drives both the master volume and the global voice-over volume.
            AudioController.SetMasterVolume(this.UserSettings.masterVolume);
            AudioController.SetGlobalVOVolume(this.UserSettings.masterVolume);
        }

        private void UpdateMusicVolumes()
        {
            AudioController.SetMusicVolume(this.UserSettings.musicVolume);
        }

        private void UpdateSfxVolumes()
        {
            AudioController.SetSfxVolume(this.UserSettings.gameplaySfxVolume);
        }

        private void UpdateVoiceVolumes()
        {
            AudioController.SetVoVolume(this.UserSettings.voiceVolume);
        }
        
        private void UpdateVoiceDialogueVolumes()
        {
            AudioController.SetVoiceDialogueVolume(this.UserSettings.voiceDialogueVolumeTEST);        
        }

        private void UpdateInterfaceSounds()
        {
            AudioController.SetUiVolume(this.UserSettings.interfaceVolume);
        }

        /// <summary>
        /// Applies all six volume groups in turn; used at construction and for ESetting.All.
        /// </summary>
        private void UpdateAllSounds()
        {
            this.UpdateMasterVolume();
            this.UpdateMusicVolumes();
            this.UpdateSfxVolumes();
            this.UpdateVoiceVolumes();
            this.UpdateInterfaceSounds();
            this.UpdateVoiceDialogueVolumes();
        }
    }
}
