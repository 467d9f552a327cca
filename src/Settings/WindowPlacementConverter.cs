/*
 * Converts a window placement record to and from a string of eleven comma-separated integers, so
 * it can be saved as one text setting. The order is fixed: length, flags and show command, then
 * the minimized X and Y, the maximized X and Y, and finally the normal rectangle's left, top,
 * right and bottom. ConvertTo writes the values in this order and ConvertFrom assigns them back by
 * position.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace IxsaRen.ExchangeRateImport.Settings
{
  public class WindowPlacementConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return Type.GetTypeCode(sourceType) == TypeCode.String;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return Type.GetTypeCode(destinationType) == TypeCode.String;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string s)
      {
        WindowPlacement windowPlacement = new WindowPlacement();

        // Every field is parsed as an int before the count is checked. A non-numeric field
        // therefore throws from int.Parse, while a string of numbers with the wrong count throws
        // the ArgumentException below.
        int[] points = s.Split(',').Select(int.Parse).ToArray();
        if (points.Length == 11)
        {
          windowPlacement.Length = points[0];
          windowPlacement.Flags = points[1];
          windowPlacement.ShowCommand = points[2];
          windowPlacement.MinPosition.X = points[3];
          windowPlacement.MinPosition.Y = points[4];
          windowPlacement.MaxPosition.X = points[5];
          windowPlacement.MaxPosition.Y = points[6];
          windowPlacement.NormalPosition.Left = points[7];
          windowPlacement.NormalPosition.Top = points[8];
          windowPlacement.NormalPosition.Right = points[9];
          windowPlacement.NormalPosition.Bottom = points[10];
        }
        else
        {
          throw new ArgumentException("placementInfo is invalid. Expecting 11 parts");
        }

        return windowPlacement;
      }

      throw GetConvertFromException(value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (value is WindowPlacement windowPlacement)
      {
        if (Type.GetTypeCode(destinationType) == TypeCode.String)
        {
          // Gives text like "44,0,1,-1,-1,-1,-1,100,100,900,700", where each boxed int is
          // formatted with the current culture.
          return string.Join(",", new object[] {
            windowPlacement.Length,
            windowPlacement.Flags,
            windowPlacement.ShowCommand,
            windowPlacement.MinPosition.X,
            windowPlacement.MinPosition.Y,
            windowPlacement.MaxPosition.X,
            windowPlacement.MaxPosition.Y,
            windowPlacement.NormalPosition.Left,
            windowPlacement.NormalPosition.Top,
            windowPlacement.NormalPosition.Right,
            windowPlacement.NormalPosition.Bottom
          });
        }
      }

      // Reached for any value that is not a WindowPlacement and for any target type other than
      // string.
      throw GetConvertToException(value, destinationType);
    }
  }
}
