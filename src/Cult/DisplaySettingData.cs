/*
 * Exposes monitor selection as a setting whose value is the position of Unity's main display among
 * all displays. Choosing an index stores it under Unity's monitor preference key and resizes the
 * screen to that display's native size, keeping the current fullscreen mode.
 */
using UnityEngine;

namespace Cult
{
	public class DisplaySettingData : SettingData
	{
		public DisplaySettingData() : base(
			0,
			0,
			GetMonitorIndex,
			SetMonitor,
			ESettingOptionType.Value)
		{
		}

		/// <summary>
		/// This is read each time it is needed, so the range follows the number of connected
		/// displays.
		/// </summary>
		public override int MaxValue => Display.displays.Length - 1;

		private static int GetMonitorIndex()
		{
			// The result stays -1 if the main display is not found in the list.
			int monitorIndex = -1;
			Display[] displays = Display.displays;
			Display currentDisplay = Display.main;
			for (int i = 0; i < displays.Length && monitorIndex == -1; i++)
			{
				if (displays[i] == currentDisplay)
				{
					monitorIndex = i;
				}
			}

			return monitorIndex;
		}

		private static void SetMonitor(int index)
		{
			var mode = Screen.fullScreenMode;
			PlayerPrefs.SetInt("UnitySelectMonitor", index);
			Display targetDisplay = Display.displays[index];
			int width = targetDisplay.systemWidth;
			int height = targetDisplay.systemHeight;
			Screen.SetResolution(width, height, mode);
		}
	}
}
