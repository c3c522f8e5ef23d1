/*
 * Returns the StatData for the stat named by a TEnum key.
 */
namespace Cult
{
    public interface IStatDataProvider<TEnum>
    {
        StatData GetStatData(TEnum stat);
    }
}
