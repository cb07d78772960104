/*
 * Reads legacy settings stored as nested objects, with MainSettings for general values and
 * GraphicSettings for window and quality, and copies them onto the Settings model through ApplyTo.
 * The nested classes are serializable, and their initializers give the values a new instance
 * starts with. Quality handling depends on performancePresetKey. The exact key "Custom" with a
 * preset present copies that preset's values and translates each legacy enum to the newer
 * QualitySettings enum. Any other key only adjusts framerate and mirror by substring match. Enum
 * cases with no mapping, and preset fields with no counterpart, leave the caller's current values
 * untouched.
 */
using System;
using Unity.Mathematics;

namespace BeatSaber.Settings
{
    public class LegacySettingsV2
    {
        /// <summary>
        /// Both groups start as new instances, and ApplyTo reads them without null checks.
        /// </summary>
        public MainSettings mainSettings = new MainSettings();
        public GraphicSettings graphicSettings = new GraphicSettings();

        /// <summary>
        /// Unlike the flat format, vectors are assigned as whole float3 or int2 values. Language
        /// and host name are copied even when empty or null.
        /// </summary>
        public void ApplyTo(ref Settings settings)
        {
            settings.room.center = mainSettings.roomCenter;
            settings.room.rotation = mainSettings.roomRotation;

            settings.controller.position = mainSettings.controllerSettings.positionOffset;
            settings.controller.rotation = mainSettings.controllerSettings.rotationOffset;
            settings.controller.hapticFeedback = mainSettings.hapticFeedback;

            settings.smoothCamera.enabled = mainSettings.smoothCameraSettings.enabled;
            settings.smoothCamera.fov = mainSettings.smoothCameraSettings.fov;
            settings.smoothCamera.smoothPosition = mainSettings.smoothCameraSettings.positionSmooth;
            settings.smoothCamera.smoothRotation = mainSettings.smoothCameraSettings.rotationSmooth;
            settings.smoothCamera.thirdPersonEnabled = mainSettings.smoothCameraSettings.thirdPersonEnabled;
            settings.smoothCamera.thirdPersonPosition = mainSettings.smoothCameraSettings.thirdPersonPosition;
            settings.smoothCamera.thirdPersonRotation = mainSettings.smoothCameraSettings.thirdPersonEulerAngles;

            settings.audio.volume = mainSettings.audioSettings.volume;
            settings.audio.ambientVolumeScale = mainSettings.audioSettings.ambientVolumeScale;
            // The flag is always copied but the latency only when overriding, so with the override
            // off the current latency survives.
            settings.audio.overrideLatency = mainSettings.audioSettings.overrideAudioLatency;
            if (mainSettings.audioSettings.overrideAudioLatency)
            {
                settings.audio.latency = mainSettings.audioSettings.audioLatency;
            }

            // Copied as is, so a null or empty language here replaces the target value.
            settings.misc.language = mainSettings.language;
            // Any nonzero level maps to Long and 0 maps to Instant; for example, a stored 2 also
            // becomes Long.
            settings.misc.pauseButtonResponse = mainSettings.pauseButtonPressDurationLevel != 0 ? MiscSettings.ResponseLevel.Long : MiscSettings.ResponseLevel.Instant;

            // String equality is exact and case-sensitive, so "custom" falls into the else branch.
            // A "Custom" key with a null preset also goes to the else branch, where it changes
            // nothing because it contains neither substring.
            if (graphicSettings.performancePresetKey == "Custom" && graphicSettings.customPreset != null)
            {
                settings.quality.renderViewportScale = graphicSettings.customPreset.renderViewportScale;
                settings.quality.vrResolutionScale = graphicSettings.customPreset.vrResolutionScale;
                settings.quality.menuVRResolutionScaleMultiplier = graphicSettings.customPreset.menuVRResolutionScaleMultiplier;
                settings.quality.antiAliasingLevel = graphicSettings.customPreset.antiAliasingLevel;
                // Truncates the float, so the preset default of -1 stays -1, as does the default
                // maxQueuedFrames below.
                settings.quality.targetFramerate = (int)graphicSettings.customPreset.targetFramerate;
                settings.quality.vSyncCount = graphicSettings.customPreset.vSyncCount;
                settings.quality.maxQueuedFrames = graphicSettings.customPreset.maxQueuedFrames;

                // Each legacy mirror level moves one step up the new scale: Off stays Off, Fake
                // becomes Low, RenderedLQ becomes Medium and RenderedHQ becomes High.
                switch (graphicSettings.customPreset.mirrorGraphics)
                {
                    case MirrorQualityPreset.Off:
                        settings.quality.mirror = QualitySettings.MirrorQuality.Off;
                        break;
                    case MirrorQualityPreset.Fake:
                        settings.quality.mirror = QualitySettings.MirrorQuality.Low;
                        break;
                    case MirrorQualityPreset.RenderedLQ:
                        settings.quality.mirror = QualitySettings.MirrorQuality.Medium;
                        break;
                    case MirrorQualityPreset.RenderedHQ:
                        settings.quality.mirror = QualitySettings.MirrorQuality.High;
                        break;
                }

                // PyramidForBaking has no case, so that value leaves mainEffect as it was.
                switch (graphicSettings.customPreset.mainEffectGraphics)
                {
                    case MainEffectPreset.Off:
                        settings.quality.mainEffect = QualitySettings.MainEffectOption.Off;
                        break;
                    case MainEffectPreset.Pyramid:
                        settings.quality.mainEffect = QualitySettings.MainEffectOption.Game;
                        break;
                }

                // Only HD sets bloom; HDWithoutToneMapping leaves the current bloom value in
                // place.
                if (graphicSettings.customPreset.bloomPrePassTextureEffect == BloomPrepassTextureEffectPreset.HD)
                {
                    settings.quality.bloom = QualitySettings.BloomQuality.Game;
                }

                settings.quality.smokeGraphics = graphicSettings.customPreset.smokeGraphics;
                settings.quality.burnMarkTrails = graphicSettings.customPreset.burnMarkTrails;
                settings.quality.screenDisplacementEffects = graphicSettings.customPreset.screenDisplacementEffects;
                settings.quality.maxShockwaveParticles = graphicSettings.customPreset.maxShockwaveParticles;
                settings.quality.maxNumberOfCutSoundEffects = graphicSettings.customPreset.maxNumberOfCutSoundEffects;

                // DefaultObstacleQualityBaseOnDisplacement has no case, so a preset left at its
                // default does not change obstacles. TexturedObstacle maps to Medium, between the
                // Low and High mappings of the two other values.
                switch (graphicSettings.customPreset.obstaclesQuality)
                {
                    case ObstaclesQuality.TexturedObstacle:
                        settings.quality.obstacles = QualitySettings.ObstacleQuality.Medium;
                        break;
                    case ObstaclesQuality.ObstacleLW:
                        settings.quality.obstacles = QualitySettings.ObstacleQuality.Low;
                        break;
                    case ObstaclesQuality.ObstacleHW:
                        settings.quality.obstacles = QualitySettings.ObstacleQuality.High;
                        break;
                }
            }
            else
            {
                // The substring tests are ordinal and case-sensitive and are checked
                // independently, so a key containing both words sets the framerate to 120 and
                // turns the mirror off. With the default empty key neither test matches and
                // quality is left untouched.
                if (graphicSettings.performancePresetKey.Contains("Framerate"))
                {
                    settings.quality.targetFramerate = 120;
                }
                if (graphicSettings.performancePresetKey.Contains("NoMirror"))
                {
                    settings.quality.mirror = QualitySettings.MirrorQuality.Off;
                }
            }

            // Only Fullscreen gives true; Windowed or any other stored value gives false.
            settings.window.fullscreen = graphicSettings.windowMode == WindowMode.Fullscreen;
            settings.window.resolution = graphicSettings.windowResolution;

            settings.customServer.useCustomEnvironment = mainSettings.customServerSettings.useCustomServerEnvironment;
            settings.customServer.forceGameLiftEnvironment = mainSettings.customServerSettings.forceGameLiftServerEnvironment;
            settings.customServer.hostName = mainSettings.customServerSettings.customServerHostName;

            settings.performanceTools.recordFps = mainSettings.debugSettings.enableFpsRecorder;
            settings.performanceTools.showFps = mainSettings.debugSettings.enableFpsCounter;
            settings.performanceTools.showMemory = mainSettings.debugSettings.enableMemoryTracker;
            // The screenshot flag is read only from this format; the flat format has no such
            // field.
            settings.performanceTools.saveScreenshot = mainSettings.createScreenshotDuringTheGame;
        }

        [Serializable]
        public class MainSettings
        {
            /// <summary>
            /// Initializer defaults for a new instance: English language, haptics on, and the room
            /// centred at the origin with no rotation.
            /// </summary>
            public string language = "en";
            public int pauseButtonPressDurationLevel;
            public float3 roomCenter = float3.zero;
            public float roomRotation;
            public bool hapticFeedback = true;
            public bool createScreenshotDuringTheGame;

            public AudioSettings audioSettings = new AudioSettings();
            public SmoothCameraSettings smoothCameraSettings = new SmoothCameraSettings();
            public ControllerSettings controllerSettings = new ControllerSettings();
            public CustomServerSettings customServerSettings = new CustomServerSettings();
            public DebugSettings debugSettings = new DebugSettings();
        }

        [Serializable]
        public class AudioSettings
        {
            public float volume = 1f;
            public float ambientVolumeScale = 0.8f;
            public bool overrideAudioLatency;
            public float audioLatency;
        }

        [Serializable]
        public class SmoothCameraSettings
        {
            public bool enabled;
            /// <summary>
            /// Defaults: a 70 field of view, smoothing of 4 for both position and rotation, and a
            /// third-person position of (0, 1.5, -1.5).
            /// </summary>
            public float fov = 70;
            public float rotationSmooth = 4;
            public float positionSmooth = 4;
            public float3 thirdPersonPosition = new float3(0, 1.5f, -1.5f);
            public float3 thirdPersonEulerAngles = float3.zero;
            public bool thirdPersonEnabled;
        }

        [Serializable]
        public class ControllerSettings
        {
            public float3 rotationOffset = float3.zero;
            public float3 positionOffset = float3.zero;
        }

        [Serializable]
        public class CustomServerSettings
        {
            public bool useCustomServerEnvironment;
            public bool forceGameLiftServerEnvironment;
            public string customServerHostName = string.Empty;
        }

        [Serializable]
        public class DebugSettings
        {
            public bool enableMemoryTracker;
            public bool enableFpsCounter;
            public bool enableFpsRecorder;
        }

        [Serializable]
        public class GraphicSettings
        {
            /// <summary>
            /// Empty by default, which matches neither "Custom" nor either substring that ApplyTo
            /// checks.
            /// </summary>
            public string performancePresetKey = string.Empty;
            public PerformancePreset customPreset = new PerformancePreset();

            public WindowMode windowMode = WindowMode.Windowed;
            public int2 windowResolution = new int2(1280, 720);
        }

        [Serializable]
        public class PerformancePreset
        {
            public string presetNameLocalizationTag = "Unknown Preset";

            public float renderViewportScale = 1.0f;
            public float vrResolutionScale = 1.4f;
            public float menuVRResolutionScaleMultiplier = 1.0f;
            public int antiAliasingLevel = 8;
            public float targetFramerate = -1;
            public int vSyncCount;
            public int maxQueuedFrames = -1;

            public bool smokeGraphics = true;
            public bool depthTexture = true;
            public bool burnMarkTrails = true;
            public bool screenDisplacementEffects = true;
            public int maxShockwaveParticles = 2;
            public int maxNumberOfCutSoundEffects = 16;

            public MirrorQualityPreset mirrorGraphics = MirrorQualityPreset.RenderedHQ;
            public MainEffectPreset mainEffectGraphics = MainEffectPreset.Pyramid;
            public BloomPrepassTextureEffectPreset bloomPrePassTextureEffect = BloomPrepassTextureEffectPreset.HD;
            /// <summary>
            /// Defaults to the one obstacle value that ApplyTo leaves unmapped.
            /// </summary>
            public ObstaclesQuality obstaclesQuality = ObstaclesQuality.DefaultObstacleQualityBaseOnDisplacement;
        }

        public enum MirrorQualityPreset
        {
            Off = 0x0,
            Fake = 0x1,
            RenderedLQ = 0x2,
            RenderedHQ = 0x3
        }

        public enum MainEffectPreset
        {
            Off = 0x0,
            Pyramid = 0x1,
            PyramidForBaking = 0x2
        }

        public enum FoveatedRenderingLevel
        {
            Off = 0x0,
            Low = 0x1,
            Medium = 0x2,
            High = 0x3,
            HighTop = 0x4
        }

        public enum BloomPrepassTextureEffectPreset
        {
            /// <summary>
            /// The values are implicit: HD is 0 and HDWithoutToneMapping is 1, so HD is also what a
            /// zeroed field holds.
            /// </summary>
            HD,
            HDWithoutToneMapping
        }

        public enum ObstaclesQuality
        {
            DefaultObstacleQualityBaseOnDisplacement,
            TexturedObstacle,
            ObstacleLW,
            ObstacleHW
        }

        public enum ProcessorPerformanceLevel
        {
            /// <summary>
            /// Unknown is -1, and the following members count on from it implicitly, so
            /// PowerSavings is 0, SustainedLow is 1, SustainedHigh is 2 and Boost is 3.
            /// </summary>
            Unknown = -1,
            PowerSavings,
            SustainedLow,
            SustainedHigh,
            Boost
        }

        public enum WindowMode
        {
            Windowed,
            Fullscreen
        }
    }
}
