/*
 * Checks that ApplyTo copies the two legacy settings shapes onto a preset passed by ref: V1 with
 * flat fields, and V2 with nested main and graphic sections. Each test fills a legacy object,
 * starts from a preset, applies it and asserts the resulting fields. The cases cover legacy
 * numbers and preset names mapped to enums, and empty, null or non-overridden values that leave
 * the preset's own value in place.
 */
using Unity.Mathematics;
using Xunit;
using static BeatSaber.Settings.QualitySettings;

namespace BeatSaber.Settings.Tests
{
	public class LegacySettingsTests
	{
		[Fact]
		public void V1AppliesItsValues()
		{
			// The V1 numbers are mapped, not copied: smooth camera values 1 and 2 both read as
			// true, pause level 1 becomes Long, mirror 2 becomes Medium, smoke 0 becomes false and
			// window mode 1 becomes fullscreen.
			var legacy = new LegacySettingsV1
			{
				roomCenterX = 1f,
				roomRotation = 30f,
				smoothCameraEnabled = 1,
				smoothCameraThirdPersonEnabled = 2,
				overrideAudioLatency = true,
				audioLatency = 0.05f,
				language = "fr_FR",
				pauseButtonPressDurationLevel = 1,
				targetFramerate = 119.6f,
				mirrorGraphicsSettings = 2,
				smokeGraphicsSettings = 0,
				windowMode = 1,
				customServerHostName = "example.test",
			};
			var settings = SettingPresets.kStandalone;

			legacy.ApplyTo(ref settings);

			Assert.Equal(new float3(1f, 0f, 0f), settings.room.center);
			Assert.Equal(30f, settings.room.rotation);
			// Haptic feedback is not set in the initializer, so the legacy object's own unset
			// value turns it off on the preset.
			Assert.False(settings.controller.hapticFeedback);
			Assert.True(settings.smoothCamera.enabled);
			Assert.True(settings.smoothCamera.thirdPersonEnabled);
			Assert.True(settings.audio.overrideLatency);
			Assert.Equal(0.05f, settings.audio.latency);
			Assert.Equal("fr_FR", settings.misc.language);
			Assert.Equal(MiscSettings.ResponseLevel.Long, settings.misc.pauseButtonResponse);
			// 119.6 becomes 119, so the framerate is truncated toward zero rather than rounded.
			Assert.Equal(119, settings.quality.targetFramerate);
			Assert.Equal(MirrorQuality.Medium, settings.quality.mirror);
			Assert.False(settings.quality.smokeGraphics);
			Assert.True(settings.window.fullscreen);
		}

		[Fact]
		public void V1KeepsLatencyUnlessOverriddenAndLanguageAndHostNameWhenEmpty()
		{
			// An empty language and a null host name count as absent, and latency is left
			// non-overridden.
			var legacy = new LegacySettingsV1 { audioLatency = 0.2f, language = "", customServerHostName = null };
			var settings = SettingPresets.kStandalone;
			settings.audio.latency = 0.07f;
			settings.customServer.hostName = "current.test";

			legacy.ApplyTo(ref settings);

			// With the override flag false, the legacy latency of 0.2 is ignored and the 0.07
			// already on the preset survives.
			Assert.False(settings.audio.overrideLatency);
			Assert.Equal(0.07f, settings.audio.latency);
			// The empty legacy language keeps the language of the starting standalone preset.
			Assert.Equal("en_US", settings.misc.language);
			Assert.Equal("current.test", settings.customServer.hostName);
		}

		[Fact]
		public void V2AppliesItsValuesAndCustomPreset()
		{
			var legacy = new LegacySettingsV2();
			legacy.mainSettings.roomCenter = new float3(1f, 0f, 2f);
			legacy.mainSettings.language = "ja";
			legacy.mainSettings.pauseButtonPressDurationLevel = 1;
			legacy.mainSettings.audioSettings.overrideAudioLatency = true;
			legacy.mainSettings.audioSettings.audioLatency = 0.05f;
			legacy.mainSettings.controllerSettings.positionOffset = new float3(0f, 0.02f, 0f);
			// The "Custom" key makes the values in the custom preset block apply to the quality
			// settings.
			legacy.graphicSettings.performancePresetKey = "Custom";
			legacy.graphicSettings.customPreset.targetFramerate = 72.5f;
			legacy.graphicSettings.customPreset.mirrorGraphics = LegacySettingsV2.MirrorQualityPreset.Fake;
			legacy.graphicSettings.customPreset.mainEffectGraphics = LegacySettingsV2.MainEffectPreset.Off;
			legacy.graphicSettings.customPreset.obstaclesQuality = LegacySettingsV2.ObstaclesQuality.ObstacleLW;
			legacy.graphicSettings.windowMode = LegacySettingsV2.WindowMode.Fullscreen;
			legacy.graphicSettings.windowResolution = new int2(2560, 1440);
			var settings = SettingPresets.kLightBaking;

			legacy.ApplyTo(ref settings);

			Assert.Equal(new float3(1f, 0f, 2f), settings.room.center);
			Assert.Equal("ja", settings.misc.language);
			Assert.Equal(MiscSettings.ResponseLevel.Long, settings.misc.pauseButtonResponse);
			Assert.Equal(0.05f, settings.audio.latency);
			Assert.Equal(new float3(0f, 0.02f, 0f), settings.controller.position);
			// 72.5 becomes 72, the same truncation V1 uses.
			Assert.Equal(72, settings.quality.targetFramerate);
			// The Fake mirror preset maps to Low, and ObstacleLW maps to Low obstacles.
			Assert.Equal(MirrorQuality.Low, settings.quality.mirror);
			Assert.Equal(MainEffectOption.Off, settings.quality.mainEffect);
			// Bloom was left at its default in the custom preset, and that default maps to Game,
			// replacing the LightBaking value of the starting preset.
			Assert.Equal(BloomQuality.Game, settings.quality.bloom);
			Assert.Equal(ObstacleQuality.Low, settings.quality.obstacles);
			Assert.True(settings.window.fullscreen);
			Assert.Equal(1440, settings.window.resolution.y);
		}

		[Fact]
		public void V2CustomPresetMapsItsOtherQualities()
		{
			var legacy = new LegacySettingsV2();
			legacy.graphicSettings.performancePresetKey = "Custom";
			// These are the remaining mappings: RenderedLQ gives Medium mirror,
			// HDWithoutToneMapping gives LightBaking bloom, and TexturedObstacle gives Medium
			// obstacles.
			legacy.graphicSettings.customPreset.mirrorGraphics = LegacySettingsV2.MirrorQualityPreset.RenderedLQ;
			legacy.graphicSettings.customPreset.bloomPrePassTextureEffect = LegacySettingsV2.BloomPrepassTextureEffectPreset.HDWithoutToneMapping;
			legacy.graphicSettings.customPreset.obstaclesQuality = LegacySettingsV2.ObstaclesQuality.TexturedObstacle;
			var settings = SettingPresets.kLightBaking;

			legacy.ApplyTo(ref settings);

			Assert.Equal(MirrorQuality.Medium, settings.quality.mirror);
			// The main effect is left at its default here, and that default maps to Game.
			Assert.Equal(MainEffectOption.Game, settings.quality.mainEffect);
			Assert.Equal(BloomQuality.LightBaking, settings.quality.bloom);
			Assert.Equal(ObstacleQuality.Medium, settings.quality.obstacles);
		}

		[Fact]
		public void V2NamedPresetSetsFramerateAndMirrorFromItsKey()
		{
			var legacy = new LegacySettingsV2();
			// A named preset key sets only the framerate (120) and mirror (Off) it names; other
			// quality fields such as anti-aliasing keep the starting preset's values.
			legacy.graphicSettings.performancePresetKey = "HighFramerateNoMirror";
			var settings = SettingPresets.kStandalone;
			settings.misc.pauseButtonResponse = MiscSettings.ResponseLevel.Long;

			legacy.ApplyTo(ref settings);

			Assert.Equal(120, settings.quality.targetFramerate);
			Assert.Equal(MirrorQuality.Off, settings.quality.mirror);
			Assert.Equal(SettingPresets.kStandalone.quality.antiAliasingLevel, settings.quality.antiAliasingLevel);
			// The main section is applied too, so its unset pause level turns the Long set above
			// back to Instant.
			Assert.Equal(MiscSettings.ResponseLevel.Instant, settings.misc.pauseButtonResponse);
		}
	}
}
