/*
 * Checks the line-based name=value text format. Encoded settings must decode back to equal values,
 * and comments, blank lines and trailing comments must be skipped. Unknown properties, the old
 * main_effect name and float-typed integers are still read, with warnings in the log, while a
 * malformed line fails decoding with one error naming its line.
 */
using System.Text;
using Xunit;
using static BeatSaber.Settings.QualitySettings;

namespace BeatSaber.Settings.Tests
{
	public class SettingStringsTests
	{
		[Fact]
		public void EncodedSettingsDecodeBackOntoDefaults()
		{
			var original = SettingPresets.kQuest3;
			original.room.rotation = -12.5f;
			original.controller.position.y = 0.03f;
			original.audio.overrideLatency = true;
			original.misc.language = "de_DE";
			original.misc.pauseButtonResponse = MiscSettings.ResponseLevel.Long;
			original.quality.mirror = MirrorQuality.Medium;
			original.window.resolution.x = 1920;
			original.customServer.hostName = "host";

			var text = new StringBuilder();
			SettingStrings.Encode(in original, text);
			// Decoding onto an all-default Settings still reproduces the original, so the encoded
			// text carries every field that differs from the default.
			var decoded = new Settings();
			bool result = SettingStrings.Decode(ref decoded, text.ToString(), out string log);

			Assert.True(result);
			Assert.Equal(string.Empty, log);
			// The language comes back lowercased, so the expected value is adjusted before
			// comparing.
			original.misc.language = "de_de";
			Assert.Equal(original, decoded);
		}

		[Fact]
		public void CommentsAndBlankLinesAreSkipped()
		{
			var settings = new Settings();
			bool result = SettingStrings.Decode(ref settings, "# comment\r\n\r\n  \r\naudio.volume = 0.5 # half\r\n", out string log);

			Assert.True(result);
			Assert.Equal(string.Empty, log);
			Assert.Equal(0.5f, settings.audio.volume);
		}

		[Fact]
		public void UnknownAndLegacyPropertiesAreReadWithWarnings()
		{
			var settings = new Settings();
			// Lines are numbered from 1 in the log, and 90.0 is accepted for an int field.
			string text = "new.thing=1\nquality.main_effect=Game\nquality.target_framerate=90.0\n";
			bool result = SettingStrings.Decode(ref settings, text, out string log);

			Assert.True(result);
			Assert.Equal(MainEffectOption.Game, settings.quality.mainEffect);
			Assert.Equal(90, settings.quality.targetFramerate);
			Assert.Contains("Unknown property 'new.thing' with value '1' at line 1", log);
			Assert.Contains("'quality.main_effect' instead of 'quality.main_fx' at line 2", log);
			Assert.Contains("'quality.target_framerate' being a `float` instead of `int` at line 3", log);
		}

		[Theory]
		[InlineData("audio.volume=loud", "Expected 'audio.volume' value to be a `float` but was `loud` at line 2")]
		[InlineData("audio.volume 0.5", "Not a valid property. Missing '='' at line 2")]
		[InlineData(" = 0.5", "Not a valid property. Missing name before '='' at line 2")]
		public void BadLineFailsWithItsErrorAndLineNumber(string line, string error)
		{
			var settings = new Settings();
			bool result = SettingStrings.Decode(ref settings, "audio.volume=0.7\n" + line + "\nroom.rotation=5", out string log);

			Assert.False(result);
			Assert.Equal(error, log);
			Assert.Equal(0f, settings.room.rotation);
		}
	}
}
