/*
 * Offers screen resolution as a setting whose list depends on the live screen mode. In fullscreen
 * modes it builds a list once, on first need, from the resolutions Unity reports: refresh rates
 * are snapped to common values, near-duplicates are dropped, and the entry closest to the current
 * resolution is remembered. In windowed mode it uses a fixed list and keeps the chosen index in
 * UserSettings. The getter, the maximum and the setter each check the mode when called, so a mode
 * switch changes which list an index refers to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	public class ScreenResolutionSettingData : SettingData
	{
		/// <summary>
		/// Windowed entries have a null refreshRate, so their text omits the rate and they are
		/// applied without one.
		/// </summary>
		private class Resolution
		{
			public int width;
			public int height;
			public int? refreshRate;

			public Resolution(int width, int height, int refreshRate)
			{
				this.width = width;
				this.height = height;
				this.refreshRate = refreshRate;
			}

			public Resolution(int width, int height)
			{
				this.width = width;
				this.height = height;
			}

			/// <summary>
			/// This reads the value directly, so it is only used on entries built with a rate,
			/// which is true of every fullscreen entry.
			/// </summary>
			public int RefreshRate => refreshRate.Value;

			public override string ToString()
			{
				string result = $"{width} x {height}";
				if (refreshRate.HasValue)
				{
					return $"{result} @ {refreshRate}";
				}

				return result;
			}
		}

		private UserSettings _userSettings;

		/// <summary>
		/// Reported refresh rates within 4 Hz of one of these snap to it; for example, 59 becomes
		/// 60 and 143 becomes 144.
		/// </summary>
		private int[] _defaultRefreshRates =
		{
			50, 60, 75,
			120, 144, 165,
			180, 200, 240
		};

		// Windowed resolutions should not be filtered
		// and resolution matching is not needed!
		private static Resolution[] _windowedResolutions =
		{
			new Resolution(640, 360),
			new Resolution(1024, 576),
			new Resolution(1280, 720),
			new Resolution(1360, 765),
			new Resolution(1600, 900),
			new Resolution(1920, 1080),
			new Resolution(2560, 1440),
			new Resolution(3840, 2160),
		};

		private Resolution[] _fullscreenResolutions;
		private Resolution[] _resolutions;

		/// <summary>
		/// This starts at the entry matching the current resolution and then follows the player's
		/// choice. It is held only in this object.
		/// </summary>
		private int _fullScreenResolutionIndex = 0;

		/// <summary>
		/// The getter and setter are instance methods, and a base constructor call cannot reference
		/// them. They are therefore assigned here, with MaxValue overridden below.
		/// </summary>
		public ScreenResolutionSettingData(UserSettings userSettings) : base(0, ESettingOptionType.Resolution)
		{
			UserSettings = userSettings;
			GetValue = GetResolutionIndex;
			SetValue = SetResolution;

		}

		private UserSettings UserSettings { get; }
		
		
		private static bool IsFullScreenMode => !FullscreenSettingData.IsWindowed;

		private int GetResolutionIndex()
		{
			if (IsFullScreenMode)
			{
				if (_fullscreenResolutions == null)
				{
					CreateFullScreenResolutions();
				}
				return _fullScreenResolutionIndex;
			}

			return UserSettings.windowedResolutionIndex;
		}

		private void CreateFullScreenResolutions()
		{
			try
			{
				UnityEngine.Resolution currentResolution = Screen.currentResolution;
				UnityEngine.Resolution[] availableResolutions = Screen.resolutions;
				int smallestRefreshDelta = int.MaxValue;
				var filteredResolutions = new List<Resolution>();

				// This placeholder is never compared, because the entry at index 0 is always
				// added.
				Resolution prevResolution = new Resolution(1, 1);
				for (int index = 0; index < availableResolutions.Length; index++)
				{
					UnityEngine.Resolution availableResolution = availableResolutions[index];
					int refreshRate = FindClosestRefreshRate(availableResolution.refreshRate);
					// Each reported mode is compared with the last kept entry, not with the
					// previous reported one.
					if (index > 0)
					{
						prevResolution = filteredResolutions[filteredResolutions.Count - 1];
					}

					// Example: 1920x1080 at 59 Hz and at 60 Hz both snap to 60, so the second is
					// dropped, while 60 Hz and 75 Hz differ by 15 and both are kept. An empty
					// report leaves the list empty.
					if (index == 0 || availableResolution.width != prevResolution.width
						|| availableResolution.height != prevResolution.height
						|| Mathf.Abs(refreshRate - prevResolution.RefreshRate) > 5)
					{
						Resolution availableResolutionModified = new Resolution(availableResolution.width,
							availableResolution.height, refreshRate);
						filteredResolutions.Add(availableResolutionModified);

						// Among kept entries with the current width and height, the one with the
						// smallest refresh difference wins; because the test is strict, the first
						// wins a tie.
						int refreshDelta = Mathf.Abs(availableResolutionModified.RefreshRate - currentResolution.refreshRate);
						if (currentResolution.width == availableResolutionModified.width && currentResolution.height == availableResolutionModified.height
						                                                               && refreshDelta < smallestRefreshDelta)
						{
							_fullScreenResolutionIndex = filteredResolutions.Count - 1;
							smallestRefreshDelta = refreshDelta;
						}
					}
				}

				_fullscreenResolutions = filteredResolutions.ToArray();
			}
			catch (Exception)
			{
				//Happens on some devices that do not allow resolution acquiring.
				//Will set default values for resolutions
				UnityEngine.Resolution res = Screen.currentResolution;
				// The fallback list holds only the current resolution.
				Resolution resolution = new Resolution(res.width, res.height, res.refreshRate);
				_fullscreenResolutions = new Resolution[] { resolution };
				Debug.LogError("Resolutions broken, took default resolution");
			}
		}

		private int FindClosestRefreshRate(int resolutionRefreshRate)
		{
			for (int i = 0; i < _defaultRefreshRates.Length; i++)
			{
				int refreshRate = _defaultRefreshRates[i];
				// The first table rate within 4 Hz wins. Rates with no close match stay unchanged,
				// so 100 stays 100.
				if (Mathf.Abs(refreshRate - resolutionRefreshRate) < 5)
				{
					return refreshRate;
				}
			}

			return resolutionRefreshRate;
		}

		private void SetResolution(int index)
		{
			// This must run first, because it points _resolutions at the current mode's list and
			// records the index there.
			SetIndexAndResolution(index);

			Resolution resolution = _resolutions[index];
			if (resolution.refreshRate.HasValue)
			{
				// Fullscreen entries pass their snapped rate; windowed entries use the overload
				// without one.
				Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreenMode, resolution.refreshRate.Value);
			}
			else
			{
				Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreenMode);
			}
		}

		private void SetIndexAndResolution(int index)
		{
			// The fullscreen index is kept on this object, while the windowed index is written to
			// UserSettings.
			if (IsFullScreenMode)
			{
				if (_fullscreenResolutions == null)
				{
					CreateFullScreenResolutions();
				}
				_resolutions = _fullscreenResolutions;
				_fullScreenResolutionIndex = index;
			}
			else
			{
				_resolutions = _windowedResolutions;
				UserSettings.windowedResolutionIndex = index;
			}
		}

		/// <summary>
		/// This is recomputed on every read, so wrapping in SettingData stays inside the current
		/// mode's list.
		/// </summary>
		public override int MaxValue
		{
			get
			{
				if (IsFullScreenMode)
				{
					if (_fullscreenResolutions == null)
					{
						CreateFullScreenResolutions();
					}
					return _fullscreenResolutions.Length - 1;
				}
				return _windowedResolutions.Length - 1;
			}
		}
		
		//For TILE ACTION ACCESS ONLY
		internal static string GetResolutionStringAtIndex(int index)
		{
			string resolutionString;
			// In fullscreen modes the index is ignored and the text of Unity's current resolution
			// is returned; only windowed mode looks up the fixed list.
			if (IsFullScreenMode)
			{
				resolutionString = Screen.currentResolution.ToString();
				return resolutionString;
			}

			resolutionString = _windowedResolutions[index].ToString();
			return resolutionString;
		}
	}
}
