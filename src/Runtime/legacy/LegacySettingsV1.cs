/*
 * Holds one flat record of legacy settings, one public field per value, and copies it onto the
 * nested Settings model through ApplyTo. The class is marked serializable so its fields can be
 * filled from stored data before ApplyTo is called. ApplyTo overwrites most target fields and
 * converts some integer fields to booleans or enum values. It skips a few assignments when the
 * source is empty or disabled, so the caller's existing values survive in those cases. Settings
 * with no counterpart here are left as the caller passed them.
 */
using System;

namespace BeatSaber.Settings
{
    [Serializable]
    public class LegacySettingsV1
    {
        public float roomCenterX;
        public float roomCenterY;
        public float roomCenterZ;
        public float roomRotation;

        public float controllerPositionX;
        public float controllerPositionY;
        public float controllerPositionZ;
        public float controllerRotationX;
        public float controllerRotationY;
        public float controllerRotationZ;
        public bool controllersRumbleEnabled;

        /// <summary>
        /// Stored as an int. ApplyTo treats any nonzero value as enabled, so 0 is off and both 1
        /// and -1 are on; the third-person flag below works the same way.
        /// </summary>
        public int smoothCameraEnabled;
        public float smoothCameraFieldOfView;
        public float smoothCameraPositionSmooth;
        public float smoothCameraRotationSmooth;
        public int smoothCameraThirdPersonEnabled;
        public float smoothCameraThirdPersonPositionX;
        public float smoothCameraThirdPersonPositionY;
        public float smoothCameraThirdPersonPositionZ;
        public float smoothCameraThirdPersonEulerAnglesX;
        public float smoothCameraThirdPersonEulerAnglesY;
        public float smoothCameraThirdPersonEulerAnglesZ;

        public float volume;
        public float ambientVolumeScale;
        public bool overrideAudioLatency;
        public float audioLatency;

        public string language;
        public int pauseButtonPressDurationLevel;

        public float vrResolutionScale;
        public float menuVRResolutionScaleMultiplier;
        public int antiAliasingLevel;
        public float targetFramerate;
        public int mainEffectGraphicsSettings;
        public int bloomGraphicsSettings;
        public int mirrorGraphicsSettings;
        public bool screenDisplacementEffectsEnabled;
        public int smokeGraphicsSettings;
        public bool burnMarkTrailsEnabled;
        public int maxShockwaveParticles;
        public int maxNumberOfCutSoundEffects;

        /// <summary>
        /// Integer mode that ApplyTo maps to a flag: 0 becomes windowed and every other value
        /// becomes fullscreen.
        /// </summary>
        public int windowMode;
        public int windowResolutionWidth;
        public int windowResolutionHeight;

        public bool useCustomServerEnvironment;
        public bool forceGameLiftServerEnvironment;
        public string customServerHostName;

        public bool enableMemoryTracker;
        public bool enableFPSCounter;
        public bool enableFPSRecorder;

        /// <summary>
        /// Mutates the caller's Settings in place through the ref parameter. Apply it after the
        /// target holds its defaults, because the conditional assignments below rely on those
        /// earlier values remaining.
        /// </summary>
        public void ApplyTo(ref Settings settings)
        {
            settings.room.center.x = roomCenterX;
            settings.room.center.y = roomCenterY;
            settings.room.center.z = roomCenterZ;
            settings.room.rotation = roomRotation;

            settings.controller.position.x = controllerPositionX;
            settings.controller.position.y = controllerPositionY;
            settings.controller.position.z = controllerPositionZ;
            settings.controller.rotation.x = controllerRotationX;
            settings.controller.rotation.y = controllerRotationY;
            settings.controller.rotation.z = controllerRotationZ;
            settings.controller.hapticFeedback = controllersRumbleEnabled;

            settings.smoothCamera.enabled = smoothCameraEnabled != 0;
            settings.smoothCamera.fov = smoothCameraFieldOfView;
            settings.smoothCamera.smoothPosition = smoothCameraPositionSmooth;
            settings.smoothCamera.smoothRotation = smoothCameraRotationSmooth;
            settings.smoothCamera.thirdPersonEnabled = smoothCameraThirdPersonEnabled != 0;
            settings.smoothCamera.thirdPersonPosition.x = smoothCameraThirdPersonPositionX;
            settings.smoothCamera.thirdPersonPosition.y = smoothCameraThirdPersonPositionY;
            settings.smoothCamera.thirdPersonPosition.z = smoothCameraThirdPersonPositionZ;
            settings.smoothCamera.thirdPersonRotation.x = smoothCameraThirdPersonEulerAnglesX;
            settings.smoothCamera.thirdPersonRotation.y = smoothCameraThirdPersonEulerAnglesY;
            settings.smoothCamera.thirdPersonRotation.z = smoothCameraThirdPersonEulerAnglesZ;

            settings.audio.volume = volume;
            settings.audio.ambientVolumeScale = ambientVolumeScale;
            // Latency is copied only when the override is on, so a stored latency that is not in
            // use (for example 0) does not replace the current one. The override flag on the next
            // line is written in every case.
            if (overrideAudioLatency)
            {
                settings.audio.latency = audioLatency;
            }
            settings.audio.overrideLatency = overrideAudioLatency;

            // A null or empty language leaves the current language in place instead of clearing
            // it.
            if (!string.IsNullOrEmpty(language))
            {
                settings.misc.language = language;
            }
            // Enum casts do not check the range, so an integer outside the named ResponseLevel
            // values is carried over as an unnamed enum value; the quality casts below behave the
            // same way.
            settings.misc.pauseButtonResponse = (MiscSettings.ResponseLevel)pauseButtonPressDurationLevel;

            settings.quality.vrResolutionScale = vrResolutionScale;
            settings.quality.menuVRResolutionScaleMultiplier = menuVRResolutionScaleMultiplier;
            settings.quality.antiAliasingLevel = antiAliasingLevel;
            // The cast truncates toward zero, so 89.9 becomes 89 and -1.5 becomes -1.
            settings.quality.targetFramerate = (int)targetFramerate;
            settings.quality.mainEffect = (QualitySettings.MainEffectOption)mainEffectGraphicsSettings;
            settings.quality.bloom = (QualitySettings.BloomQuality)bloomGraphicsSettings;
            settings.quality.mirror = (QualitySettings.MirrorQuality)mirrorGraphicsSettings;
            settings.quality.screenDisplacementEffects = screenDisplacementEffectsEnabled;
            // The integer smoke level collapses to a flag: 0 is off and any other level is on.
            settings.quality.smokeGraphics = smokeGraphicsSettings != 0;
            settings.quality.burnMarkTrails = burnMarkTrailsEnabled;
            settings.quality.maxShockwaveParticles = maxShockwaveParticles;
            settings.quality.maxNumberOfCutSoundEffects = maxNumberOfCutSoundEffects;

            settings.window.fullscreen = windowMode != 0;
            settings.window.resolution.x = windowResolutionWidth;
            settings.window.resolution.y = windowResolutionHeight;

            settings.customServer.useCustomEnvironment = useCustomServerEnvironment;
            settings.customServer.forceGameLiftEnvironment = forceGameLiftServerEnvironment;
            // Same empty check as for language: a blank host name keeps the current one.
            if (!string.IsNullOrEmpty(customServerHostName))
            {
                settings.customServer.hostName = customServerHostName;
            }

            settings.performanceTools.recordFps = enableFPSRecorder;
            settings.performanceTools.showFps = enableFPSCounter;
            settings.performanceTools.showMemory = enableMemoryTracker;
        }
    }
}
