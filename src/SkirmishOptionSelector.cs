/// <summary>
/// Option selector for skirmish settings, using its option type as the name text's translation key.
/// </summary>
public class SkirmishOptionSelector : OptionSelector<ESkirmishSetting>
{
	public override void SetTranslationKey()
	{
		_settingNameText.SetTranslationKey(_optionType);
	}
}
