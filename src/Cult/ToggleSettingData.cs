/*
 * A two-value setting, 0 or 1, labelled with the Toggle translation keys.
 */
using System;

namespace Cult
{
    public class ToggleSettingData : SettingData
    {

        public ToggleSettingData(Func<int> getValue, Action<int> setValue) 
            : base(0, 1, getValue, setValue, ESettingOptionType.Toggle)
        {
        }
    }
}
