/*
 * Builds six fixed Settings values once and exposes them as read-only static fields: four kQuest
 * presets plus kStandalone and kLightBaking. The static constructor calls one factory per field.
 * Each factory starts from new Settings(), fills most sections with shared local helpers or
 * default, and then sets the quality block value by value. Presets therefore differ mainly in
 * audio latency and quality choices. The helpers are local functions of the static constructor, so
 * nothing outside this class can call them, and they run only while the fields are initialized.
 */
using Unity.Mathematics;
using static BeatSaber.Settings.QualitySettings;

namespace BeatSaber.Settings
{
	public static class SettingPresets
	{
		/// <summary>
		/// Runs once, before the first read of any preset field, and assigns every field from a
		/// local factory. Everything declared below exists only inside this constructor.
		/// </summary>
		static SettingPresets() {

			// The factories read neither each other's results nor the fields, so the order of
			// these assignments does not change any preset.
			kQuest1 = CreateQuest1();
			kQuest2 = CreateQuest2();
			kQuest3 = CreateQuest3();
			kQuestPro = CreateQuestPro();

			kStandalone = CreateStandalone();
			kLightBaking = CreateLightBaking();

			// Builds kQuest1. Of the four kQuest presets it has the lowest target frame rate (72)
			// and the only disabled mirror. It shares their reduced-effects block: main effect
			// off, game bloom, no smoke, burn marks or displacement, zero shockwave particles and
			// 16 cut sounds.
			static Settings CreateQuest1() {
				var settings = new Settings();
				settings.room = default;
				settings.controller = DefaultControllerSettings();
				settings.smoothCamera = DefaultSmoothCameraSettings();
				// Latency is the only audio value that varies between presets; the helper fixes
				// volume at 1 and the ambient scale at 0.8 for every preset.
				settings.audio = DefaultAudioSettingsWithLatency(latency: 0.090f);
				settings.misc = DefaultMiscSettings();
				settings.quality.renderViewportScale = 1;
				settings.quality.vrResolutionScale = 1;
				settings.quality.menuVRResolutionScaleMultiplier = 1.2f;
				settings.quality.antiAliasingLevel = 4;
				settings.quality.targetFramerate = 72;
				settings.quality.vSyncCount = 0;
				settings.quality.maxQueuedFrames = -1;
				settings.quality.mainEffect = MainEffectOption.Off;
				settings.quality.bloom = BloomQuality.Game;
				settings.quality.mirror = MirrorQuality.Off;
				settings.quality.obstacles = ObstacleQuality.Low;
				settings.quality.screenDisplacementEffects = false;
				settings.quality.smokeGraphics = false;
				settings.quality.burnMarkTrails = false;
				settings.quality.maxShockwaveParticles = 0;
				settings.quality.maxNumberOfCutSoundEffects = 16;
				settings.quest = DefaultQuestSettings();
				settings.window = DefaultWindowSettings();
				settings.customServer = default;
				settings.performanceTools = default;
				settings.debug = default;
				return settings;
			}

			// Same as kQuest1 except for 0.112 audio latency, a target frame rate of 90 and a
			// low-quality mirror.
			static Settings CreateQuest2() {
				var settings = new Settings();
				settings.room = default;
				settings.controller = DefaultControllerSettings();
				settings.smoothCamera = DefaultSmoothCameraSettings();
				settings.audio = DefaultAudioSettingsWithLatency(latency: 0.112f);
				settings.misc = DefaultMiscSettings();
				settings.quality.renderViewportScale = 1;
				settings.quality.vrResolutionScale = 1;
				settings.quality.menuVRResolutionScaleMultiplier = 1.2f;
				settings.quality.antiAliasingLevel = 4;
				settings.quality.targetFramerate = 90;
				settings.quality.vSyncCount = 0;
				settings.quality.maxQueuedFrames = -1;
				settings.quality.mainEffect = MainEffectOption.Off;
				settings.quality.bloom = BloomQuality.Game;
				settings.quality.mirror = MirrorQuality.Low;
				settings.quality.obstacles = ObstacleQuality.Low;
				settings.quality.screenDisplacementEffects = false;
				settings.quality.smokeGraphics = false;
				settings.quality.burnMarkTrails = false;
				settings.quality.maxShockwaveParticles = 0;
				settings.quality.maxNumberOfCutSoundEffects = 16;
				settings.quest = DefaultQuestSettings();
				settings.window = DefaultWindowSettings();
				settings.customServer = default;
				settings.performanceTools = default;
				settings.debug = default;
				return settings;
			}

			// Same as kQuest2 except for 0.096 audio latency and medium obstacles, the only kQuest
			// preset whose obstacle quality is above Low.
			static Settings CreateQuest3() {
				var settings = new Settings();
				settings.room = default;
				settings.controller = DefaultControllerSettings();
				settings.smoothCamera = DefaultSmoothCameraSettings();
				settings.audio = DefaultAudioSettingsWithLatency(latency: 0.096f);
				settings.misc = DefaultMiscSettings();
				settings.quality.renderViewportScale = 1;
				settings.quality.vrResolutionScale = 1;
				settings.quality.menuVRResolutionScaleMultiplier = 1.2f;
				settings.quality.antiAliasingLevel = 4;
				settings.quality.targetFramerate = 90;
				settings.quality.vSyncCount = 0;
				settings.quality.maxQueuedFrames = -1;
				settings.quality.mainEffect = MainEffectOption.Off;
				settings.quality.bloom = BloomQuality.Game;
				settings.quality.mirror = MirrorQuality.Low;
				settings.quality.obstacles = ObstacleQuality.Medium;
				settings.quality.screenDisplacementEffects = false;
				settings.quality.smokeGraphics = false;
				settings.quality.burnMarkTrails = false;
				settings.quality.maxShockwaveParticles = 0;
				settings.quality.maxNumberOfCutSoundEffects = 16;
				settings.quest = DefaultQuestSettings();
				settings.window = DefaultWindowSettings();
				settings.customServer = default;
				settings.performanceTools = default;
				settings.debug = default;
				return settings;
			}

			// Matches kQuest2 in every quality value and differs only in its 0.104 audio latency.
			static Settings CreateQuestPro() {
				var settings = new Settings();
				settings.room = default;
				settings.controller = DefaultControllerSettings();
				settings.smoothCamera = DefaultSmoothCameraSettings();
				settings.audio = DefaultAudioSettingsWithLatency(latency: 0.104f);
				settings.misc = DefaultMiscSettings();
				settings.quality.renderViewportScale = 1;
				settings.quality.vrResolutionScale = 1;
				settings.quality.menuVRResolutionScaleMultiplier = 1.2f;
				settings.quality.antiAliasingLevel = 4;
				settings.quality.targetFramerate = 90;
				settings.quality.vSyncCount = 0;
				settings.quality.maxQueuedFrames = -1;
				settings.quality.mainEffect = MainEffectOption.Off;
				settings.quality.bloom = BloomQuality.Game;
				settings.quality.mirror = MirrorQuality.Low;
				settings.quality.obstacles = ObstacleQuality.Low;
				settings.quality.screenDisplacementEffects = false;
				settings.quality.smokeGraphics = false;
				settings.quality.burnMarkTrails = false;
				settings.quality.maxShockwaveParticles = 0;
				settings.quality.maxNumberOfCutSoundEffects = 16;
				settings.quest = DefaultQuestSettings();
				settings.window = DefaultWindowSettings();
				settings.customServer = default;
				settings.performanceTools = default;
				settings.debug = default;
				return settings;
			}

			// Unlike the kQuest presets, this one turns the effects on: game main effect, high
			// mirror and obstacles, smoke, burn marks and screen displacement, one shockwave
			// particle and 24 cut sounds. Latency is 0, and the menu multiplier is 1.0 rather than
			// 1.2.
			static Settings CreateStandalone() {
				var settings = new Settings();
				settings.room = default;
				settings.controller = DefaultControllerSettings();
				settings.smoothCamera = DefaultSmoothCameraSettings();
				settings.audio = DefaultAudioSettingsWithLatency(latency: 0f);
				settings.misc = DefaultMiscSettings();
				settings.quality.renderViewportScale = 1.0f;
				settings.quality.vrResolutionScale = 1.0f;
				settings.quality.menuVRResolutionScaleMultiplier = 1.0f;
				settings.quality.antiAliasingLevel = 4;
				settings.quality.targetFramerate = -1;
				settings.quality.vSyncCount = 0;
				settings.quality.maxQueuedFrames = -1;
				settings.quality.mainEffect = MainEffectOption.Game;
				settings.quality.bloom = BloomQuality.Game;
				settings.quality.mirror = MirrorQuality.High;
				settings.quality.obstacles = ObstacleQuality.High;
				settings.quality.screenDisplacementEffects = true;
				settings.quality.smokeGraphics = true;
				settings.quality.burnMarkTrails = true;
				settings.quality.maxShockwaveParticles = 1;
				settings.quality.maxNumberOfCutSoundEffects = 24;
				settings.quest = DefaultQuestSettings();
				settings.window = DefaultWindowSettings();
				settings.customServer = default;
				settings.performanceTools = default;
				settings.debug = default;
				return settings;
			}

			// Close to kStandalone, but it uses the LightBaking main effect and bloom, sets
			// antiAliasingLevel to 8 instead of 4, turns the mirror off, and returns to 16 cut
			// sounds and the 1.2 menu multiplier.
			static Settings CreateLightBaking() {
				var settings = new Settings();
				settings.room = default;
				settings.controller = DefaultControllerSettings();
				settings.smoothCamera = DefaultSmoothCameraSettings();
				settings.audio = DefaultAudioSettingsWithLatency(latency: 0f);
				settings.misc = DefaultMiscSettings();
				settings.quality.renderViewportScale = 1.0f;
				settings.quality.vrResolutionScale = 1.0f;
				settings.quality.menuVRResolutionScaleMultiplier = 1.2f;
				settings.quality.antiAliasingLevel = 8;
				settings.quality.targetFramerate = -1;
				settings.quality.vSyncCount = 0;
				settings.quality.maxQueuedFrames = -1;
				settings.quality.mainEffect = MainEffectOption.LightBaking;
				settings.quality.bloom = BloomQuality.LightBaking;
				settings.quality.mirror = MirrorQuality.Off;
				settings.quality.obstacles = ObstacleQuality.High;
				settings.quality.screenDisplacementEffects = true;
				settings.quality.smokeGraphics = true;
				settings.quality.burnMarkTrails = true;
				settings.quality.maxShockwaveParticles = 1;
				settings.quality.maxNumberOfCutSoundEffects = 16;
				settings.quest = DefaultQuestSettings();
				settings.window = DefaultWindowSettings();
				settings.customServer = default;
				settings.performanceTools = default;
				return settings;
			}

			// The smooth camera starts disabled, with a field of view of 70 and equal position and
			// rotation smoothing of 4. The third-person offset is (0, 1.5, -1.5) with zero
			// rotation.
			static SmoothCameraSettings DefaultSmoothCameraSettings() {
				return new SmoothCameraSettings() {
					enabled = false,
					fov = 70,
					smoothPosition = 4.0f,
					smoothRotation = 4.0f,
					thirdPersonEnabled = false,
					thirdPersonPosition = new float3(0, 1.5f, -1.5f),
					thirdPersonRotation = float3.zero,
				};
			}

			// Builds the audio block from the one per-preset value. overrideLatency is not set
			// here, so it keeps whatever a new AudioSettings holds.
			static AudioSettings DefaultAudioSettingsWithLatency(float latency) {
				return new AudioSettings() {
					volume = 1,
					ambientVolumeScale = 0.8f,
					latency = latency,
				};
			}

			// region is not set here and keeps its new MiscSettings value. SettingStrings.Encode
			// lowercases every value, so this language writes out and reads back as en_us.
			static MiscSettings DefaultMiscSettings() {
				return new MiscSettings() {
					language = "en_US",
					pauseButtonResponse = MiscSettings.ResponseLevel.Instant,
				};
			}

			// Every preset, kStandalone and kLightBaking included, uses this: Boost for both
			// performance levels, foveation Off in menus and HighTop in gameplay, and eye-tracked
			// and dynamic foveation off.
			static QuestSettings DefaultQuestSettings() {
				return new QuestSettings() {
					cpuLevel = QuestSettings.SuggestedPerformanceLevel.Boost,
					gpuLevel = QuestSettings.SuggestedPerformanceLevel.Boost,
					foveatedRenderingMenu = QuestSettings.FoveatedRenderingLevel.Off,
					foveatedRenderingGameplay = QuestSettings.FoveatedRenderingLevel.HighTop,
					eyeTrackedFoveatedRendering = false,
					dynamicFoveatedRendering = false,
				};
			}

			// Every preset starts windowed at 1280x720.
			static WindowSettings DefaultWindowSettings() {
				return new WindowSettings {
					resolution = new int2(1280, 720),
					fullscreen = false,
				};
			}

			// Zero controller position and rotation offsets, haptics on, and built-in profile 0
			// selected.
			static ControllerSettings DefaultControllerSettings() {
				return new ControllerSettings {
					position = float3.zero,
					rotation = float3.zero,
					hapticFeedback = true,
					selectedProfile = new SelectedProfile {
						builtIn = true,
						index = 0,
					},
				};
			}
		}

		/// <summary>
		/// Assigned only by the static constructor above; readonly stops later code from
		/// reassigning the fields themselves.
		/// </summary>
		public static readonly Settings kQuest1;
		public static readonly Settings kQuest2;
		public static readonly Settings kQuest3;
		public static readonly Settings kQuestPro;
		public static readonly Settings kStandalone;
		public static readonly Settings kLightBaking;
	}
}
