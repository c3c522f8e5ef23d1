/*
 * Describes one integer-valued menu setting: a range, getter and setter delegates, and helpers to
 * step and wrap the value. Increment and Decrement only return GetValue() plus or minus one and
 * store nothing. AdjustValue wraps a value that passes either end. GetTranslatedText turns the
 * current value into display text using the settings translations from the game flow singleton,
 * fetched on first use.
 */
using System;
using UnityEngine;
using static Cult.GameFlowController;

namespace Cult
{
	public class SettingData 
	{
		//data that links setting to value is stored in User Settings as getter/setter

		private SettingsTranslations _settingsTranslations;

		public SettingData(int minValue, int maxValue,
			Func<int> getValue,
			Action<int> setValue,
			ESettingOptionType optionType)
		{
			MinValue = minValue;
			MaxValue = maxValue;
			GetValue = getValue;
			SetValue = setValue;
			OptionType = optionType;
			
			AdjustValue = LoopClamp();
			Increment = IncrementBy1();
			Decrement = DecrementBy1();
		}

		/// <summary>
		/// This leaves MaxValue at its default and the delegates unset, so subclasses assign
		/// GetValue and SetValue and override MaxValue.
		/// </summary>
		protected SettingData(int minValue, ESettingOptionType optionType)
		{
			MinValue = minValue;
			OptionType = optionType;
			
			AdjustValue = LoopClamp();
			Increment = IncrementBy1();
			Decrement = DecrementBy1();
		}
		
		public int MinValue { get; }
		public virtual int MaxValue { get; }
		public Func<int, int> AdjustValue { get; protected set; }

		public Action<int> SetValue { get; set; }
		
		public Func<int> Increment { get; protected set; }
		
		public Func<int> Decrement { get; protected set; }

		protected Func<int> GetValue { get; set; }

		private ESettingOptionType OptionType { get; }

		
		/// <summary>
		/// This is cached after the first read of the singleton's user settings.
		/// </summary>
		private SettingsTranslations SettingsTranslations {
			get
			{
				if (_settingsTranslations == null)
				{
					_settingsTranslations = i.userSettings.SettingsTranslations;
				}

				return _settingsTranslations;
			}
		}

		/// <summary>
		/// This wraps instead of clamping: with a range of 0 to 4, 5 becomes 0 and -1 becomes 4.
		/// MaxValue is read at call time, so overridden and changing maxima apply.
		/// </summary>
		private Func<int, int> LoopClamp()
		{
			return value =>
			{
				if (value > MaxValue)
				{
					value = MinValue;
				}
				else if (value < MinValue)
				{
					value = MaxValue;
				}

				return value;
			};
		}

		private Func<int> IncrementBy1()
		{
			return () =>
			{
				return GetValue() + 1;
			};
		}
		
		private Func<int> DecrementBy1()
		{
			return () =>
			{
				return GetValue() - 1;
			};
		}
		
		/// <summary>
		/// This is a non-wrapping alternative; with a range of 0 to 4, 5 becomes 4 and -1 becomes
		/// 0.
		/// </summary>
		protected Func<int, int> Clamp()
		{
			return value =>
			{
				return Mathf.Clamp(value, MinValue, MaxValue);
			};
		}

		public string GetTranslatedText()
		{
			int val = GetValue();
			string translation = SettingsTranslations.GetTranslation(OptionType, val);
			return translation;

		}
	}
}
