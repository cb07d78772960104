/*
 * Converts a Settings value to and from a line-based name=value text format. Encode writes a
 * header comment and then one line per field, formatted with the invariant culture and lowercased.
 * Decode walks the text line by line, strips '#' comments, and splits each line at its first '='.
 * It then passes the trimmed name to a typed reader that writes straight into the caller's
 * Settings through a ref. Unknown names and legacy spellings succeed and only add a note to the
 * log. A malformed line or unparsable value stops decoding at once and returns false with a single
 * error. Fields not named in the text keep the values the caller passed in.
 */
using System;
using System.Globalization;
using System.Text;

namespace BeatSaber.Settings
{
	public static class SettingStrings
	{
		/// <summary>
		/// Appends to the builder without clearing it, so any text already in stream stays ahead of
		/// the header.
		/// </summary>
		public static void Encode(in Settings settings, StringBuilder stream)
		{
			WriteProperties(in settings, stream);
		}

		/// <summary>
		/// On return, log is empty for a clean parse, a "; "-joined list of warnings when unknown
		/// or legacy entries were seen, or one error message when the result is false. Settings
		/// changed by lines before a failing line stay changed.
		/// </summary>
		public static bool Decode(ref Settings settings, string text, out string log)
		{
			return ReadProperties(ref settings, text, out log);
		}

		private static void WriteProperties(in Settings settings, StringBuilder text)
		{
			// The header starts with '#', so ReadPropertyLine strips it as a comment and reads it
			// back as an empty line.
			text.AppendLine("# BeatSaber.Settings (local only)");

			// Floats go through AppendProperty with the invariant culture, so 1.5 is written as
			// "1.5" with a '.' separator on any system locale, matching the invariant parse in
			// ReadFloat.
			AppendProperty(text, "room.center.x", settings.room.center.x);
			AppendProperty(text, "room.center.y", settings.room.center.y);
			AppendProperty(text, "room.center.z", settings.room.center.z);
			AppendProperty(text, "room.rotation", settings.room.rotation);

			AppendProperty(text, "controller.position.x", settings.controller.position.x);
			AppendProperty(text, "controller.position.y", settings.controller.position.y);
			AppendProperty(text, "controller.position.z", settings.controller.position.z);
			AppendProperty(text, "controller.rotation.x", settings.controller.rotation.x);
			AppendProperty(text, "controller.rotation.y", settings.controller.rotation.y);
			AppendProperty(text, "controller.rotation.z", settings.controller.rotation.z);
			AppendProperty(text, "controller.haptic_feedback", settings.controller.hapticFeedback);
			AppendProperty(text, "controller.selectedProfile.builtIn", settings.controller.selectedProfile.builtIn);
			AppendProperty(text, "controller.selectedProfile.index", settings.controller.selectedProfile.index);

			AppendProperty(text, "smooth_camera.enabled", settings.smoothCamera.enabled);
			AppendProperty(text, "smooth_camera.fov", settings.smoothCamera.fov);
			AppendProperty(text, "smooth_camera.smooth_position", settings.smoothCamera.smoothPosition);
			AppendProperty(text, "smooth_camera.smooth_rotation", settings.smoothCamera.smoothRotation);

			AppendProperty(text, "smooth_camera.third_person_enabled", settings.smoothCamera.thirdPersonEnabled);
			AppendProperty(text, "smooth_camera.third_person_position.x", settings.smoothCamera.thirdPersonPosition.x);
			AppendProperty(text, "smooth_camera.third_person_position.y", settings.smoothCamera.thirdPersonPosition.y);
			AppendProperty(text, "smooth_camera.third_person_position.z", settings.smoothCamera.thirdPersonPosition.z);
			AppendProperty(text, "smooth_camera.third_person_rotation.x", settings.smoothCamera.thirdPersonRotation.x);
			AppendProperty(text, "smooth_camera.third_person_rotation.y", settings.smoothCamera.thirdPersonRotation.y);
			AppendProperty(text, "smooth_camera.third_person_rotation.z", settings.smoothCamera.thirdPersonRotation.z);

			AppendProperty(text, "audio.volume", settings.audio.volume);
			AppendProperty(text, "audio.ambient_volume_scale", settings.audio.ambientVolumeScale);
			AppendProperty(text, "audio.latency", settings.audio.latency);
			AppendProperty(text, "audio.override_latency", settings.audio.overrideLatency);

			AppendProperty(text, "misc.region", settings.misc.region);
			// A null language is written as an empty value. ReadString then reads it back as an
			// empty string, not null.
			AppendProperty(text, "misc.language", settings.misc.language ?? string.Empty);
			// Enums are written by name and then lowercased, for example Instant becomes
			// "instant". ReadEnum parses with ignoreCase, so the value still round-trips.
			AppendProperty(text, "misc.pause_button_response", settings.misc.pauseButtonResponse.ToString());

			AppendProperty(text, "quality.render_viewport_scale", settings.quality.renderViewportScale);
			AppendProperty(text, "quality.vr_resolution_scale", settings.quality.vrResolutionScale);
			AppendProperty(text, "quality.menu_vr_resolution_scale_multiplier", settings.quality.menuVRResolutionScaleMultiplier);
			AppendProperty(text, "quality.anti_aliasing_level", settings.quality.antiAliasingLevel);
			AppendProperty(text, "quality.target_framerate", settings.quality.targetFramerate);
			AppendProperty(text, "quality.vsync_count", settings.quality.vSyncCount);
			AppendProperty(text, "quality.max_queued_frames", settings.quality.maxQueuedFrames);
			// The key written is main_fx; ReadProperty also accepts the older quality.main_effect
			// name.
			AppendProperty(text, "quality.main_fx", settings.quality.mainEffect.ToString());
			AppendProperty(text, "quality.bloom", settings.quality.bloom.ToString());
			AppendProperty(text, "quality.mirror", settings.quality.mirror.ToString());
			AppendProperty(text, "quality.obstacles", settings.quality.obstacles.ToString());
			AppendProperty(text, "quality.screen_displacement_fx", settings.quality.screenDisplacementEffects);
			AppendProperty(text, "quality.smoke_graphics", settings.quality.smokeGraphics);
			AppendProperty(text, "quality.burn_mark_trails", settings.quality.burnMarkTrails);
			AppendProperty(text, "quality.max_shockwave_particles", settings.quality.maxShockwaveParticles);
			AppendProperty(text, "quality.max_cut_sounds", settings.quality.maxNumberOfCutSoundEffects);

			AppendProperty(text, "quest.cpu_level", settings.quest.cpuLevel.ToString());
			AppendProperty(text, "quest.gpu_level", settings.quest.gpuLevel.ToString());
			AppendProperty(text, "quest.foveated_rendering_menu", settings.quest.foveatedRenderingMenu.ToString());
			AppendProperty(text, "quest.foveated_rendering_gameplay", settings.quest.foveatedRenderingGameplay.ToString());
			AppendProperty(text, "quest.eye_tracked_foveated_rendering", settings.quest.eyeTrackedFoveatedRendering);
			AppendProperty(text, "quest.dynamic_foveated_rendering", settings.quest.dynamicFoveatedRendering);

			AppendProperty(text, "window.fullscreen", settings.window.fullscreen);
			AppendProperty(text, "window.resolution.x", settings.window.resolution.x);
			AppendProperty(text, "window.resolution.y", settings.window.resolution.y);

			AppendProperty(text, "custom_server.use_custom_environment", settings.customServer.useCustomEnvironment);
			AppendProperty(text, "custom_server.force_gamelift_environment", settings.customServer.forceGameLiftEnvironment);
			// As with language, a null hostname becomes an empty value and is read back as an
			// empty string.
			AppendProperty(text, "custom_server.hostname", settings.customServer.hostName ?? string.Empty);

			AppendProperty(text, "performance_tools.record_fps", settings.performanceTools.recordFps);
			AppendProperty(text, "performance_tools.show_fps", settings.performanceTools.showFps);
			AppendProperty(text, "performance_tools.show_memory", settings.performanceTools.showMemory);
			AppendProperty(text, "performance_tools.save_screenshot", settings.performanceTools.saveScreenshot);

			AppendProperty(text, "debug.show_beatmap_level_version", settings.debug.showBeatmapLevelVersion);
			AppendProperty(text, "debug.disable_vr_tracking_in_autoplay_ps4", settings.debug.disableVRTrackingInAutoplayPS4);
		}

		/// <summary>
		/// Matches the trimmed name exactly and case-sensitively against the keys written by
		/// WriteProperties. Each case returns the typed reader's result and message, so a bad value
		/// fails the whole decode.
		/// </summary>
		private static bool ReadProperty(ref Settings settings, ReadOnlySpan<char> name, ReadOnlySpan<char> value, out string log)
		{
			switch (name.ToString())
			{
				case "room.center.x": return ReadFloat(name, value, ref settings.room.center.x, out log);
				case "room.center.y": return ReadFloat(name, value, ref settings.room.center.y, out log);
				case "room.center.z": return ReadFloat(name, value, ref settings.room.center.z, out log);
				case "room.rotation": return ReadFloat(name, value, ref settings.room.rotation, out log);

				case "controller.position.x": return ReadFloat(name, value, ref settings.controller.position.x, out log);
				case "controller.position.y": return ReadFloat(name, value, ref settings.controller.position.y, out log);
				case "controller.position.z": return ReadFloat(name, value, ref settings.controller.position.z, out log);
				case "controller.rotation.x": return ReadFloat(name, value, ref settings.controller.rotation.x, out log);
				case "controller.rotation.y": return ReadFloat(name, value, ref settings.controller.rotation.y, out log);
				case "controller.rotation.z": return ReadFloat(name, value, ref settings.controller.rotation.z, out log);
				case "controller.haptic_feedback": return ReadBool(name, value, ref settings.controller.hapticFeedback, out log);
				case "controller.selectedProfile.builtIn": return ReadBool(name, value, ref settings.controller.selectedProfile.builtIn, out log);
				case "controller.selectedProfile.index": return ReadInt(name, value, ref settings.controller.selectedProfile.index, out log);

				case "smooth_camera.enabled": return ReadBool(name, value, ref settings.smoothCamera.enabled, out log);
				case "smooth_camera.fov": return ReadFloat(name, value, ref settings.smoothCamera.fov, out log);
				case "smooth_camera.smooth_position": return ReadFloat(name, value, ref settings.smoothCamera.smoothPosition, out log);
				case "smooth_camera.smooth_rotation": return ReadFloat(name, value, ref settings.smoothCamera.smoothRotation, out log);
				case "smooth_camera.third_person_enabled": return ReadBool(name, value, ref settings.smoothCamera.thirdPersonEnabled, out log);
				case "smooth_camera.third_person_position.x": return ReadFloat(name, value, ref settings.smoothCamera.thirdPersonPosition.x, out log);
				case "smooth_camera.third_person_position.y": return ReadFloat(name, value, ref settings.smoothCamera.thirdPersonPosition.y, out log);
				case "smooth_camera.third_person_position.z": return ReadFloat(name, value, ref settings.smoothCamera.thirdPersonPosition.z, out log);
				case "smooth_camera.third_person_rotation.x": return ReadFloat(name, value, ref settings.smoothCamera.thirdPersonRotation.x, out log);
				case "smooth_camera.third_person_rotation.y": return ReadFloat(name, value, ref settings.smoothCamera.thirdPersonRotation.y, out log);
				case "smooth_camera.third_person_rotation.z": return ReadFloat(name, value, ref settings.smoothCamera.thirdPersonRotation.z, out log);

				case "audio.volume": return ReadFloat(name, value, ref settings.audio.volume, out log);
				case "audio.ambient_volume_scale": return ReadFloat(name, value, ref settings.audio.ambientVolumeScale, out log);
				case "audio.latency": return ReadFloat(name, value, ref settings.audio.latency, out log);
				case "audio.override_latency": return ReadBool(name, value, ref settings.audio.overrideLatency, out log);

				case "misc.region": return ReadInt(name, value, ref settings.misc.region, out log);
				case "misc.language": return ReadString(name, value, ref settings.misc.language, out log);
				case "misc.pause_button_response": return ReadEnum(name, value, ref settings.misc.pauseButtonResponse, out log);

				case "quality.render_viewport_scale": return ReadFloat(name, value, ref settings.quality.renderViewportScale, out log);
				case "quality.vr_resolution_scale": return ReadFloat(name, value, ref settings.quality.vrResolutionScale, out log);
				case "quality.menu_vr_resolution_scale_multiplier": return ReadFloat(name, value, ref settings.quality.menuVRResolutionScaleMultiplier, out log);
				case "quality.anti_aliasing_level": return ReadInt(name, value, ref settings.quality.antiAliasingLevel, out log);
				// Accepts both integer text and older float text. For "72.0", ReadInt fails and
				// sets log to its error. ReadFloat then yields 72, the field becomes 72, and the
				// error is replaced by a legacy warning, so decoding continues. If both parses
				// fail, the int error stays in log and false is returned.
				case "quality.target_framerate": {
					bool result = ReadInt(name, value, ref settings.quality.targetFramerate, out log);
					if (!result)
					{
						// The seed is only a placeholder: ReadFloat writes oldTarget only on
						// success, and only then is the value used.
						float oldTarget = settings.quality.targetFramerate;
						result = ReadFloat(name, value, ref oldTarget, out _);
						if (result)
						{
							// The cast truncates toward zero, so "72.9" gives a target frame rate
							// of 72.
							settings.quality.targetFramerate = (int)oldTarget;
							log = "Found legacy format for '" + name.ToString() + "' being a `float` instead of `int`";
						}
					}
					return result;
				}
				case "quality.vsync_count": return ReadInt(name, value, ref settings.quality.vSyncCount, out log);
				case "quality.max_queued_frames": return ReadInt(name, value, ref settings.quality.maxQueuedFrames, out log);
				case "quality.main_fx": return ReadEnum(name, value, ref settings.quality.mainEffect, out log);
				// Older alias of quality.main_fx that writes the same field. On success its
				// non-empty log turns into a warning in ReadProperties rather than an error.
				case "quality.main_effect": {
					bool result = ReadEnum(name, value, ref settings.quality.mainEffect, out log);
					if (result)
					{
						log = "Found legacy name with '" + name.ToString() +  "' instead of 'quality.main_fx'";
					}
					return result;
				}
				case "quality.bloom": return ReadEnum(name, value, ref settings.quality.bloom, out log);
				case "quality.mirror": return ReadEnum(name, value, ref settings.quality.mirror, out log);
				case "quality.obstacles": return ReadEnum(name, value, ref settings.quality.obstacles, out log);
				case "quality.screen_displacement_fx": return ReadBool(name, value, ref settings.quality.screenDisplacementEffects, out log);
				case "quality.smoke_graphics": return ReadBool(name, value, ref settings.quality.smokeGraphics, out log);
				case "quality.burn_mark_trails": return ReadBool(name, value, ref settings.quality.burnMarkTrails, out log);
				case "quality.max_shockwave_particles": return ReadInt(name, value, ref settings.quality.maxShockwaveParticles, out log);
				case "quality.max_cut_sounds": return ReadInt(name, value, ref settings.quality.maxNumberOfCutSoundEffects, out log);

				case "quest.cpu_level": return ReadEnum(name, value, ref settings.quest.cpuLevel, out log);
				case "quest.gpu_level": return ReadEnum(name, value, ref settings.quest.gpuLevel, out log);
				case "quest.foveated_rendering_menu": return ReadEnum(name, value, ref settings.quest.foveatedRenderingMenu, out log);
				case "quest.foveated_rendering_gameplay": return ReadEnum(name, value, ref settings.quest.foveatedRenderingGameplay, out log);
				case "quest.eye_tracked_foveated_rendering": return ReadBool(name, value, ref settings.quest.eyeTrackedFoveatedRendering, out log);
				case "quest.dynamic_foveated_rendering": return ReadBool(name, value, ref settings.quest.dynamicFoveatedRendering, out log);

				case "window.fullscreen": return ReadBool(name, value, ref settings.window.fullscreen, out log);
				case "window.resolution.x": return ReadInt(name, value, ref settings.window.resolution.x, out log);
				case "window.resolution.y": return ReadInt(name, value, ref settings.window.resolution.y, out log);

				case "custom_server.use_custom_environment": return ReadBool(name, value, ref settings.customServer.useCustomEnvironment, out log);
				case "custom_server.force_gamelift_environment": return ReadBool(name, value, ref settings.customServer.forceGameLiftEnvironment, out log);
				case "custom_server.hostname": return ReadString(name, value, ref settings.customServer.hostName, out log);

				case "performance_tools.show_fps": return ReadBool(name, value, ref settings.performanceTools.showFps, out log);
				case "performance_tools.record_fps": return ReadBool(name, value, ref settings.performanceTools.recordFps, out log);
				case "performance_tools.show_memory": return ReadBool(name, value, ref settings.performanceTools.showMemory, out log);
				case "performance_tools.save_screenshot": return ReadBool(name, value, ref settings.performanceTools.saveScreenshot, out log);

				case "debug.show_beatmap_level_version": return ReadBool(name, value, ref settings.debug.showBeatmapLevelVersion, out log);
				case "debug.disable_vr_tracking_in_autoplay_ps4": return ReadBool(name, value, ref settings.debug.disableVRTrackingInAutoplayPS4, out log);
			}
			// New properties are sometimes discussed on github and then in shared in 
			// the setting.txt file, so for developer convenience let's allow this.
			// This is also useful for barren users or content creaters to easily make 
			// use of this feature, while still keeping safety for public consumption.
			log = "Unknown property '" + name.ToString() + "' with value '" + value.ToString() + "'";
			// Returning true with a non-empty log makes ReadProperties record the line as a
			// warning and keep reading.
			return true;
		}

		/// <summary>
		/// The IConvertible constraint supplies ToString(IFormatProvider). The lowercasing turns
		/// True into true and Instant into instant, and it also lowercases free-text values such as
		/// language and hostname.
		/// </summary>
		private static void AppendProperty<T>(StringBuilder sb, string name, T value) 
			where T: IConvertible
		{
			sb.AppendLine(name + "=" + value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
		}

		/// <summary>
		/// Line numbers in messages count from 1 and include blank and comment lines. Empty text
		/// skips the loop and returns true with an empty log.
		/// </summary>
		private static bool ReadProperties(ref Settings settings, string text, out string log) 
		{
			log = string.Empty;
			int lineNumber = 0;

			var remaining = text.AsSpan();
			while (remaining.Length > 0) 
			{
				var line = remaining;

				// Splits on '\n' only. With CRLF text the '\r' stays at the end of the line until
				// the Trim below removes it as whitespace.
				int separator = line.IndexOf('\n');
				if (separator >= 0) 
				{
					remaining = line[(separator + 1)..];
					line = line[..separator];
				}
				else 
				{
					remaining = ReadOnlySpan<char>.Empty;
				}

				line = line.Trim();
				lineNumber++;

				// ReadPropertyLine always sets err: empty for a clean line, a warning when it also
				// returns true, and an error when it returns false.
				bool parsed = ReadPropertyLine(ref settings, line, out string err);
				if (err.Length > 0)
				{
					if (parsed)
					{
						log += $"{err} at line {lineNumber}; ";
					}
					else
					{
						// An error replaces the log, so warnings gathered from earlier lines are
						// dropped from the message.
						log = $"{err} at line {lineNumber}";
					}
				}

				// Stops at the first bad line; values assigned by earlier lines are already in
				// settings and are not rolled back.
				if (!parsed)
				{
					return false;
				}
			}

			return true;
		}

		private static bool ReadPropertyLine(ref Settings settings, ReadOnlySpan<char> property, out string log)
		{
			{
				// A '#' anywhere ends the line, so no value can contain '#'. For example,
				// "misc.language=en # note" leaves "misc.language=en ".
				int comment = property.IndexOf('#');
				if (comment >= 0)
				{
					property = property[..comment];
				}
			}

			// Only the first '=' separates name from value, so "custom_server.hostname=a=b" stores
			// "a=b".
			int separator = property.IndexOf('=');
			if (separator < 0)
			{
				// Blank lines and lines that were only a comment succeed with no message; any
				// other text without '=' fails.
				if (IsPureWhiteSpace(property))
				{
					log = string.Empty;
					return true;
				}
				log = $"Not a valid property. Missing '=''";
				return false;
			}

			var name = property[..separator].Trim();
			if (name.Length == 0)
			{
				log = $"Not a valid property. Missing name before '=''";
				return false;
			}

			// An empty value is valid for strings, but ReadInt, ReadFloat, ReadBool and ReadEnum
			// all reject it.
			var text = property[(separator + 1)..].Trim();

			return ReadProperty(ref settings, name, text, out log);
			
			// Returns true for an empty span, which is what a comment-only line becomes after
			// stripping.
			static bool IsPureWhiteSpace(ReadOnlySpan<char> property)
			{
				foreach (var ch in property)
				{
					if (char.IsWhiteSpace(ch) == false)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Never fails and ignores the name; the trimmed text is stored as is, including an empty
		/// string.
		/// </summary>
		private static bool ReadString(ReadOnlySpan<char> _, ReadOnlySpan<char> text, ref string value, out string err)
		{
			value = text.ToString();
			err = string.Empty;
			return true;
		}

		/// <summary>
		/// Matching ignores case, so lowercased names written by Encode parse back. Enum.TryParse
		/// also accepts numeric text such as "2". On failure the field keeps its old value.
		/// </summary>
		private static bool ReadEnum<T>(ReadOnlySpan<char> name, ReadOnlySpan<char> text, ref T value, out string err)
			where T: struct
		{
			if (Enum.TryParse(text.ToString(), ignoreCase: true, out T result) == false)
			{
				err = $"Expected '{name.ToString()}' value to be a `{typeof(T)}` but was `{text.ToString()}`";
				return false;
			}

			value = result;
			err = string.Empty;
			return true;
		}

		/// <summary>
		/// NumberStyles.Float allows a sign, a decimal point and an exponent, so "1e+20" parses.
		/// With the invariant culture, "1,5" fails.
		/// </summary>
		private static bool ReadFloat(ReadOnlySpan<char> name, ReadOnlySpan<char> text, ref float value, out string err)
		{
			if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float result) == false)
			{
				err = $"Expected '{name.ToString()}' value to be a `float` but was `{text.ToString()}`";
				return false;
			}

			value = result;
			err = string.Empty;
			return true;
		}

		/// <summary>
		/// Rejects any fractional text such as "72.0"; the target_framerate case relies on this
		/// failure to reach its float fallback.
		/// </summary>
		private static bool ReadInt(ReadOnlySpan<char> name, ReadOnlySpan<char> text, ref int value, out string err)
		{
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) == false)
			{
				err = $"Expected '{name.ToString()}' value to be a `int` but was `{text.ToString()}`";
				return false;
			}

			value = result;
			err = string.Empty;
			return true;
		}

		/// <summary>
		/// bool.TryParse ignores case, so "True" and "true" both work, while "1" or "yes" fail the
		/// decode.
		/// </summary>
		private static bool ReadBool(ReadOnlySpan<char> name, ReadOnlySpan<char> text, ref bool value, out string err)
		{
			if (bool.TryParse(text, out bool result) == false)
			{
				err = $"Expected '{name.ToString()}' value to be a `bool` but was `{text.ToString()}`";
				return false;
			}

			value = result;
			err = string.Empty;
			return true;
		}
	}
}
