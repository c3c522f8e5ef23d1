/*
 * An immutable integer stat with a modifier tag; EMPTY_DATA is the disabled instance, with Value 0
 * and Mod None.
 */
namespace Cult
{
	public class StatData
	{
		public enum EModifier
		{
			None,
			Buffed,
			Nerfed,
			Add
		}

		public static readonly StatData EMPTY_DATA = new StatData();

		public EModifier Mod
		{
			get;
		}

		public int Value
		{
			get;
		}

		public bool IsDisabled
		{
			get;
		}

		private StatData()
		{
			IsDisabled = true;
		}

		public StatData(int value, EModifier mod = EModifier.None)
		{
			Value = value;
			Mod = mod;
		}

		/// <summary>
		/// The float is truncated toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
		/// </summary>
		public StatData(float value, EModifier mod = EModifier.None)
			: this((int)value, mod)
		{
		}
	}
}
