using UnityEngine;

namespace Cult
{
    /// <summary>
    /// What the detail panel shows of an object or a button.
    /// </summary>
    public interface IViewableData
    {
        string Title { get; }

        CategoryEntryData Category { get; }

        string Description { get; }

        EDescriptionState DescriptionState { get; }

        Sprite FactionSymbol { get; }

        MainStatisticsData MainStatisticsData { get; }

        StatisticsData StatisticsData { get; }

        CostData CostData { get; }

        LabelData LabelData { get; }

        string Shortcut { get; }

        bool IsValid { get; }
    }
}
