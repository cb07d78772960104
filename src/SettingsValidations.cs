/*
 * Normalizes a Settings value in place for one target platform. Each public Adjust method first
 * runs AdjustSettings, which clamps or wraps room, controller, camera and audio values, and passes
 * in the platform preset's latency. The Quest methods then overwrite the whole quality and quest
 * categories from SettingPresets, restoring only the user's mirror choice when it is Off or Low.
 * Quest 3 also keeps the user's framerate, snapped to 90 or 120. The standalone path copies only
 * selected quality fields unless forced, and leaves the quest category untouched.
 */
using Unity.Mathematics;

namespace BeatSaber.Settings {
	public static class SettingValidations {
		/// <summary>
		/// The mirror value is read before the preset overwrites settings.quality; without that,
		/// the user's choice would be lost. Restoring only Off or Low lets a user lower mirror
		/// quality below the preset but never raise it.
		/// </summary>
		public static void AdjustQuest1(ref Settings settings) {
			SettingValidations.AdjustSettings(ref settings, SettingPresets.kQuest1.audio.latency);
			
			var mirrorQuality = settings.quality.mirror;
			settings.quality = SettingPresets.kQuest1.quality;
			if (mirrorQuality is QualitySettings.MirrorQuality.Off or QualitySettings.MirrorQuality.Low) {
				settings.quality.mirror = mirrorQuality;
			}

			settings.quest = SettingPresets.kQuest1.quest;
		}
		
		public static void AdjustQuest2(ref Settings settings) {
			SettingValidations.AdjustSettings(ref settings, SettingPresets.kQuest2.audio.latency);
			
			var mirrorQuality = settings.quality.mirror;
			settings.quality = SettingPresets.kQuest2.quality;
			if (mirrorQuality is QualitySettings.MirrorQuality.Off or QualitySettings.MirrorQuality.Low) {
				settings.quality.mirror = mirrorQuality;
			}

			settings.quest = SettingPresets.kQuest2.quest;
		}
		/// <summary>
		/// Mirror and framerate are captured before the whole-struct assignment on 228, which would
		/// otherwise discard them, and are written back afterwards.
		/// </summary>
		public static void AdjustQuest3(ref Settings settings) {
			AdjustSettings(ref settings, SettingPresets.kQuest3.audio.latency);
			
			var mirrorQuality = settings.quality.mirror;
			var framerate = settings.quality.targetFramerate;

			// A higher user choice such as Medium or High falls back to the preset's mirror value.
			if (mirrorQuality is not (QualitySettings.MirrorQuality.Off or QualitySettings.MirrorQuality.Low)) {
				mirrorQuality = SettingPresets.kQuest3.quality.mirror;
			}

			// Snaps to the nearer of 90 and 120: 100 gives (100-90)/30 = 0.33, which rounds to 0,
			// so 90; 110 gives 0.67, which rounds to 1, so 120; 60 saturates to 0, so 90; 144
			// saturates to 1, so 120.
			framerate = Pick(framerate, 90, 120);
			
			settings.quality = SettingPresets.kQuest3.quality;
			settings.quality.mirror = mirrorQuality;
			settings.quality.targetFramerate = framerate;

			settings.quest = SettingPresets.kQuest3.quest;
		}
		
		public static void AdjustQuestPro(ref Settings settings) {
			SettingValidations.AdjustSettings(ref settings, SettingPresets.kQuestPro.audio.latency);
			
			var mirrorQuality = settings.quality.mirror;
			settings.quality = SettingPresets.kQuestPro.quality;
			if (mirrorQuality is QualitySettings.MirrorQuality.Off or QualitySettings.MirrorQuality.Low) {
				settings.quality.mirror = mirrorQuality;
			}

			settings.quest = SettingPresets.kQuestPro.quest;
		}
		
		/// <summary>
		/// When not forced, the user's resolution scales, anti-aliasing, mirror and effect options
		/// are kept, and only pacing fields and obstacle quality come from the preset.
		/// </summary>
		public static void AdjustStandalone(ref Settings settings, bool forceApplyQualityAll = false) {
			SettingValidations.AdjustSettings(ref settings, SettingPresets.kStandalone.audio.latency);

			ref readonly var preset = ref SettingPresets.kStandalone.quality;
			if (forceApplyQualityAll) {
				settings.quality = preset;
			} else {
				settings.quality.menuVRResolutionScaleMultiplier = preset.menuVRResolutionScaleMultiplier;
				settings.quality.targetFramerate = preset.targetFramerate;
				settings.quality.vSyncCount = preset.vSyncCount;
				settings.quality.maxQueuedFrames = preset.maxQueuedFrames;
				settings.quality.obstacles = preset.obstacles;
			}
		}

		/// <summary>
		/// presetLatency is threaded down because it becomes the latency whenever the user has not
		/// overridden it.
		/// </summary>
		private static void AdjustSettings(ref Settings settings, float presetLatency) {
			SettingValidations.AdjustRoomSettings(ref settings.room);
			SettingValidations.AdjustControllerSettings(ref settings.controller);
			SettingValidations.AdjustSmoothCameraSettings(ref settings.smoothCamera);
			SettingValidations.AdjustAudioSettings(ref settings.audio, presetLatency);
		}
		
		private static void AdjustRoomSettings(ref RoomSettings settings) {
			settings.center = Clamp(settings.center, -4f, 4f);
			settings.rotation = Wrap(settings.rotation, -180f, 180f);
		}

		private static void AdjustControllerSettings(ref ControllerSettings settings) {
			settings.position = Clamp(settings.position, -0.10f, 0.10f);
			settings.rotation = Wrap(settings.rotation, -180f, 180f);
		}

		private static void AdjustSmoothCameraSettings(ref SmoothCameraSettings settings) {
			settings.fov = math.clamp(settings.fov, 70f, 170f);
		}

		private static void AdjustAudioSettings(ref AudioSettings settings, float presetLatency) {
			settings.volume = math.clamp(settings.volume, 0.2f, 1f);
			settings.ambientVolumeScale = math.saturate(settings.ambientVolumeScale);
			// The clamp after this branch applies to both preset and user latency, so an override
			// of 0.5 ends up as 0.3.
			if (!settings.overrideLatency) {
				settings.latency = presetLatency;
			}

			settings.latency = math.clamp(settings.latency, 0f, 0.3f);
		}

		private static float3 Clamp(float3 value, float min, float max) {
			return new float3 {
				x = math.clamp(value.x, min, max),
				y = math.clamp(value.y, min, max),
				z = math.clamp(value.z, min, max),
			};
		}

		private static float3 Wrap(float3 value, float min, float max) {
			return new float3 {
				x = Wrap(value.x, min, max),
				y = Wrap(value.y, min, max),
				z = Wrap(value.z, min, max),
			};
		}

		/// <summary>
		/// C# % keeps the dividend's sign, hence the negative fix-up. The result lies in [min,
		/// max): -190 becomes -10, stays -10 after %, becomes 350 and then 170; 180 maps to -180.
		/// </summary>
		private static float Wrap(float value, float min, float max) {
			value -= min;
			value %= max - min;
			if (value < 0f) {
				value += max - min;
			}
			value += min;
			return value;
		}

		/// <summary>
		/// Normalizes value to 0 to 1 across the range, saturates out-of-range values, rounds to 0
		/// or 1, then scales back, so it returns exactly min or max.
		/// </summary>
		private static int Pick(int value, int min, int max) {
			return (int) math.round(math.saturate((value - min) / (float) (max - min))) * (max - min) + min;
		}
	}
}
