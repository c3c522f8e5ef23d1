/*
 * Maps Screen.fullScreenMode to the setting values 0, 1 and 2: exclusive fullscreen, fullscreen
 * window and windowed. Both reading and writing go straight to the live screen state.
 */
using UnityEngine;

namespace Cult
{
	public class FullscreenSettingData : SettingData
	{
		private const int EXCLUSIVE_FULL_SCREEN = 0;
		private const int FULL_SCREEN_WINDOW = 1;
		private const int WINDOWED = 2;

		public FullscreenSettingData() : base(
			0,
			2,
			GetModeIndex,
			SetMode,
			ESettingOptionType.Fullscreen)
		{
		}
		
		/// <summary>
		/// Other settings use this to check the live mode, such as the resolution setting when
		/// choosing its list.
		/// </summary>
		public static bool IsWindowed => GetModeIndex() == (int)WINDOWED;

		private static void SetMode(int index)
		{
			// Any index other than 0 or 1 falls through to windowed.
			FullScreenMode mode = index == (int)EXCLUSIVE_FULL_SCREEN ? FullScreenMode.ExclusiveFullScreen 
				: index == (int) FULL_SCREEN_WINDOW ? FullScreenMode.FullScreenWindow 
				: FullScreenMode.Windowed;
			Screen.fullScreenMode = mode;
		}
		
		//For TILE ACTION ACCESS ONLY
		internal static int GetModeIndex()
		{
			var mode = Screen.fullScreenMode;
			return mode == FullScreenMode.ExclusiveFullScreen ? (int)EXCLUSIVE_FULL_SCREEN :
				mode == FullScreenMode.FullScreenWindow ? (int)FULL_SCREEN_WINDOW :
				(int)WINDOWED;
		}
	}
}
