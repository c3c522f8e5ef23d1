/*
 * A 0–100 numeric setting whose increment and decrement step by 10, with values adjusted by the
 * base Clamp.
 */
using System;

namespace Cult
{
    public class SliderSettingData : SettingData
    {

        public SliderSettingData(Func<int> getValue, Action<int> setValue)
            : base(0, 100, getValue, setValue, ESettingOptionType.Value)
        {
            AdjustValue = Clamp();
            Increment = () => GetValue() + 10;
            Decrement = () => GetValue() - 10;
        }
    }
}
