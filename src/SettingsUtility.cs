/*
 * Serializable value types that hold every persisted game setting, grouped by category under the
 * Settings struct. Settings contains one struct per category, and each category struct holds plain
 * fields, small nested structs or enums with explicit numeric values. All of them are structs, so
 * assigning a category copies it whole. SettingValidations in this codebase changes these values
 * in place through ref parameters: it clamps some fields to ranges and replaces whole categories
 * with platform presets.
 */
using System;
using Unity.Mathematics;

namespace BeatSaber.Settings {

	#region Value type definitions (structs)

	[Serializable]
	public struct Settings {
		public RoomSettings room;
		public ControllerSettings controller;
		public SmoothCameraSettings smoothCamera;
		public AudioSettings audio;
		public MiscSettings misc;
		public QualitySettings quality;
		public QuestSettings quest;
		public WindowSettings window;
		public CustomServerSettings customServer;
		public PerformanceToolSettings performanceTools;
		public DebugSettings debug;
	}

	[Serializable]
	public struct RoomSettings {
		/// <summary>
		/// Each axis is clamped to [-4, 4] during validation; for example (5, -6, 1) becomes (4,
		/// -4, 1).
		/// </summary>
		public float3 center;
		/// <summary>
		/// Wrapped into [-180, 180) during validation, so 190 becomes -170.
		/// </summary>
		public float rotation; // In degrees
	}

	[Serializable]
	public struct ControllerSettings {
		/// <summary>
		/// Each axis is clamped to [-0.10, 0.10] during validation.
		/// </summary>
		public float3 position;
		/// <summary>
		/// Each axis is wrapped into [-180, 180) independently.
		/// </summary>
		public float3 rotation; // In degrees
		public bool hapticFeedback;
		public SelectedProfile selectedProfile;
	}

	[Serializable]
	public struct SmoothCameraSettings {
		public bool enabled;
		/// <summary>
		/// Clamped to [70, 170] during validation.
		/// </summary>
		public float fov; // In degrees
		public float smoothPosition;
		public float smoothRotation;
		public bool thirdPersonEnabled;
		public float3 thirdPersonPosition;
		public float3 thirdPersonRotation;
	}

	[Serializable]
	public struct AudioSettings {
		/// <summary>
		/// Clamped to [0.2, 1] during validation, while ambientVolumeScale is clamped to [0, 1].
		/// </summary>
		public float volume;
		public float ambientVolumeScale;
		/// <summary>
		/// Replaced by the platform preset's latency unless overrideLatency is true, then clamped
		/// to [0, 0.3] in both cases.
		/// </summary>
		public float latency;
		public bool overrideLatency;
	}

	[Serializable]
	public struct MiscSettings {
		public int region;
		public string language;
		public ResponseLevel pauseButtonResponse;
		
		public enum ResponseLevel {
			Instant = 0,
			Long = 1,
		}
	}

	[Serializable]
	public struct QualitySettings {
		public float renderViewportScale;
		public float vrResolutionScale;
		public float menuVRResolutionScaleMultiplier;
		public int antiAliasingLevel;
		/// <summary>
		/// On Quest 3 this is kept but snapped to 90 or 120, whichever is nearer; the other Quest
		/// adjustments take it from the preset.
		/// </summary>
		public int targetFramerate; // In frames per second
		public int vSyncCount;
		public int maxQueuedFrames;
		public MainEffectOption mainEffect;

		public enum MainEffectOption {
			Off = 0,
			Game = 1,
			LightBaking = 2
		}

		public BloomQuality bloom;

		public enum BloomQuality {
			Game = 0,
			LightBaking = 1
		}

		/// <summary>
		/// On Quest platforms a user choice of Off or Low survives preset application, while Medium
		/// and High are replaced by the preset value.
		/// </summary>
		public MirrorQuality mirror;

		public enum MirrorQuality {
			Off = 0,
			Low = 1,
			Medium = 2,
			High = 3
		}

		public ObstacleQuality obstacles;

		public enum ObstacleQuality {
			Low = 0,
			Medium = 1,
			High = 2
		}

		public bool screenDisplacementEffects;
		public bool smokeGraphics;
		public bool burnMarkTrails;
		public int maxShockwaveParticles;
		public int maxNumberOfCutSoundEffects;
	}

	[Serializable]
	public struct QuestSettings {
		public SuggestedPerformanceLevel cpuLevel;
		public SuggestedPerformanceLevel gpuLevel;

		public FoveatedRenderingLevel foveatedRenderingMenu;
		public FoveatedRenderingLevel foveatedRenderingGameplay;

		public bool eyeTrackedFoveatedRendering;
		public bool dynamicFoveatedRendering;

		public enum SuggestedPerformanceLevel {
			Default = 0,
			PowerSavings = 1,
			SustainedLow = 2,
			SustainedHigh = 3,
			Boost = 4,
		}

		public enum FoveatedRenderingLevel {
			Off = 0,
			Low = 1,
			Medium = 2,
			High = 3,
			HighTop = 4,
		}
	}

	[Serializable]
	public struct WindowSettings {
		public bool fullscreen;

		public int2 resolution;
	}

	[Serializable]
	public struct SelectedProfile {
		public bool builtIn;

		public int index;
	}

	[Serializable]
	public struct CustomServerSettings {
		public bool useCustomEnvironment;

		public bool forceGameLiftEnvironment;

		public string hostName;
	}

	[Serializable]
	public struct PerformanceToolSettings {
		public bool recordFps;

		public bool showFps;

		public bool showMemory;

		public bool saveScreenshot;
	}

	[Serializable]
	public struct DebugSettings {
		public bool showBeatmapLevelVersion;

		public bool disableVRTrackingInAutoplayPS4;
	}

	#endregion
}
