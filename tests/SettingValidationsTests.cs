/*
 * Checks the preset table and the adjust methods that fit settings to each target's limits. Each
 * test starts from a preset, pushes fields out of range or to other values, runs an adjust method
 * by ref, and compares the result with the expected clamped, wrapped or preset values.
 */
using Unity.Mathematics;
using Xunit;
using static BeatSaber.Settings.QualitySettings;

namespace BeatSaber.Settings.Tests
{
	public class SettingValidationsTests
	{
		[Fact]
		public void EachPresetIsBuiltByItsOwnCreateMethod()
		{
			// Latency, framerate and main effect together tell the presets apart; both standalone
			// presets have latency 0 and framerate -1.
			Assert.Equal((0.090f, 72, MainEffectOption.Off), Key(SettingPresets.kQuest1));
			Assert.Equal((0.112f, 90, MainEffectOption.Off), Key(SettingPresets.kQuest2));
			Assert.Equal((0.096f, 90, MainEffectOption.Off), Key(SettingPresets.kQuest3));
			Assert.Equal((0.104f, 90, MainEffectOption.Off), Key(SettingPresets.kQuestPro));
			Assert.Equal((0f, -1, MainEffectOption.Game), Key(SettingPresets.kStandalone));
			Assert.Equal((0f, -1, MainEffectOption.LightBaking), Key(SettingPresets.kLightBaking));

			static (float, int, MainEffectOption) Key(Settings settings) =>
				(settings.audio.latency, settings.quality.targetFramerate, settings.quality.mainEffect);
		}

		[Fact]
		public void AdjustQuest3FitsOutOfRangeSettings()
		{
			var settings = SettingPresets.kStandalone;
			// Each value below is outside what Quest 3 accepts.
			settings.room.center = new float3(10f, -10f, 1f);
			settings.room.rotation = 190f;
			settings.controller.position = new float3(1f, -1f, 0.05f);
			settings.controller.rotation = new float3(-190f, 370f, 10f);
			settings.smoothCamera.fov = 10f;
			settings.audio.volume = 5f;
			settings.audio.ambientVolumeScale = -1f;
			settings.audio.latency = 0.5f;
			settings.quality.targetFramerate = 110;

			SettingValidations.AdjustQuest3(ref settings);

			// Center x and y are clamped to ±4, here 10 to 4 and -10 to -4, while z of 1 is kept.
			Assert.Equal(new float3(4f, -4f, 1f), settings.room.center);
			// Angles wrap into the range -180 to 180, so 190 becomes -170.
			Assert.Equal(-170f, settings.room.rotation);
			// Controller position is clamped to ±0.1 per axis.
			Assert.Equal(new float3(0.1f, -0.1f, 0.05f), settings.controller.position);
			// Each rotation axis wraps separately: -190 becomes 170, 370 becomes 10, and 10 stays.
			Assert.Equal(new float3(170f, 10f, 10f), settings.controller.rotation);
			Assert.Equal(70f, settings.smoothCamera.fov);
			Assert.Equal(1f, settings.audio.volume);
			Assert.Equal(0f, settings.audio.ambientVolumeScale);
			// Latency is not overridden, so it is replaced by the Quest 3 preset latency.
			Assert.Equal(SettingPresets.kQuest3.audio.latency, settings.audio.latency);
			Assert.Equal(MirrorQuality.Low, settings.quality.mirror);
			// 110 becomes 120 here, while 100 becomes 90 below, so the rate moves to the nearer of
			// those values.
			Assert.Equal(120, settings.quality.targetFramerate);
			Assert.Equal(ObstacleQuality.Medium, settings.quality.obstacles);
		}

		[Fact]
		public void OverriddenLatencyIsKeptWithinRange()
		{
			var settings = SettingPresets.kStandalone;
			settings.audio.overrideLatency = true;
			settings.audio.latency = 0.5f;

			SettingValidations.AdjustStandalone(ref settings);

			// An overridden latency is kept but clamped, so 0.5 becomes 0.3.
			Assert.Equal(0.3f, settings.audio.latency);
		}

		[Fact]
		public void QuestsTakeThePresetQualityButKeepAnOffOrLowMirror()
		{
			var quest1 = SettingPresets.kStandalone;
			quest1.quality.mirror = MirrorQuality.Low;
			SettingValidations.AdjustQuest1(ref quest1);
			Assert.Equal(MirrorQuality.Low, quest1.quality.mirror);
			Assert.Equal(72, quest1.quality.targetFramerate);

			var quest2 = SettingPresets.kStandalone;
			quest2.quality.mirror = MirrorQuality.Off;
			SettingValidations.AdjustQuest2(ref quest2);
			Assert.Equal(MirrorQuality.Off, quest2.quality.mirror);
			Assert.Equal(SettingPresets.kQuest2.quality.antiAliasingLevel, quest2.quality.antiAliasingLevel);
			Assert.Equal(SettingPresets.kQuest2.audio.latency, quest2.audio.latency);

			var questPro = SettingPresets.kStandalone;
			SettingValidations.AdjustQuestPro(ref questPro);
			Assert.Equal(MirrorQuality.Low, questPro.quality.mirror);
			Assert.Equal(SettingPresets.kQuestPro.audio.latency, questPro.audio.latency);

			var quest3 = SettingPresets.kStandalone;
			quest3.quality.mirror = MirrorQuality.Off;
			quest3.quality.targetFramerate = 100;
			SettingValidations.AdjustQuest3(ref quest3);
			Assert.Equal(MirrorQuality.Off, quest3.quality.mirror);
			Assert.Equal(90, quest3.quality.targetFramerate);
		}

		[Fact]
		public void AdjustStandaloneChangesOnlyItsFiveQualityFieldsUnlessForced()
		{
			var settings = SettingPresets.kQuest1;
			settings.quality.menuVRResolutionScaleMultiplier = 2f;
			settings.quality.vSyncCount = 1;
			settings.quality.maxQueuedFrames = 2;

			var kept = settings;
			SettingValidations.AdjustStandalone(ref kept);
			var expected = SettingPresets.kQuest1.quality;
			expected.menuVRResolutionScaleMultiplier = 1f;
			expected.targetFramerate = -1;
			expected.vSyncCount = 0;
			expected.maxQueuedFrames = -1;
			expected.obstacles = ObstacleQuality.High;
			Assert.Equal(expected, kept.quality);

			SettingValidations.AdjustStandalone(ref settings, forceApplyQualityAll: true);
			Assert.Equal(SettingPresets.kStandalone.quality, settings.quality);
		}
	}
}
