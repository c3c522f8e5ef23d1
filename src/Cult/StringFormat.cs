/*
 * Formats integers with a space as the thousands separator, using a lazily built copy of the
 * invariant number format.
 */
using UnityEngine;
using System.Globalization;

namespace Cult
{
  public class StringFormat : MonoBehaviour
  {
    private static NumberFormatInfo _spaceFormatInfo;

    private static NumberFormatInfo SpaceFormatInfo
    {
      get
      {
        if (_spaceFormatInfo == null)
        {
          _spaceFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
          _spaceFormatInfo.NumberGroupSeparator = " ";
        }

        return _spaceFormatInfo;
      }
    }

    public static string IntToStringWithThousandSeparators(int number)
    {
      // The "#,#" pattern prints nothing for zero, hence the explicit "0"; 1234567 becomes "1 234
      // 567".
      if (number == 0)
      {
        return "0";
      }

      NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
      nfi.NumberGroupSeparator = " ";

      return string.Format(SpaceFormatInfo, "{0:#,#}", number);
    }
  }
}
