/*
 * Label content for LabelView: a translation key plus at most one of a time or an integer value,
 * depending on which constructor is used.
 */
namespace Cult
{
	public class LabelData
	{
		public string TranslationKey
		{
			get;
		}

		public float? Time
		{
			get;
		}

		public int? Value
		{
			get;
		}

		public LabelData(string translationKey)
		{
			TranslationKey = translationKey;
		}

		public LabelData(string translationKey, float? time)
			: this(translationKey)
		{
			Time = time;
		}

		public LabelData(string translationKey, int? value)
			: this(translationKey)
		{
			Value = value;
		}
	}
}
