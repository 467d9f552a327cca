/*
 * Converts a column's display index, sort direction, visibility and width to and from one string
 * of four comma-separated fields, so a column layout can be kept as a single text setting.
 * ConvertTo writes the fields in the same order that ConvertFrom reads them back. The width field
 * goes through the invariant-culture form of the grid length converter in both directions, so a
 * round trip does not depend on the user's locale.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace IxsaRen.ExchangeRateImport.Settings
{
  public class DataGridColumnInfoConverter : TypeConverter
  {
    /// <summary>
    /// Shared by both directions to parse and format the width field in its invariant text form.
    /// </summary>
    private readonly DataGridLengthConverter dataGridLengthConverter;

    public DataGridColumnInfoConverter()
    {
      dataGridLengthConverter = new DataGridLengthConverter();
    }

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
        DataGridColumnInfo dataGridColumnInfo = new DataGridColumnInfo();
        string[] parts = s.Split(',');
        // Any other field count, including an empty string with one field, throws instead of
        // returning a partly filled object.
        if (parts.Length == 4)
        {
          dataGridColumnInfo.DisplayIndex = int.Parse(parts[0]);
          // An empty or whitespace second field means no sort, so an unsorted column round-trips
          // as text like "2,,0,120".
          dataGridColumnInfo.SortDirection = string.IsNullOrWhiteSpace(parts[1]) ? (ListSortDirection?)null : (ListSortDirection)int.Parse(parts[1]);
          // Visibility is stored as its numeric enum value, such as 0 for Visible or 2 for
          // Collapsed.
          dataGridColumnInfo.Visibility = (Visibility)(byte)int.Parse(parts[2]);
          dataGridColumnInfo.Width = (DataGridLength)dataGridLengthConverter.ConvertFromInvariantString(parts[3]);
        }
        else
        {
          throw new ArgumentException("dataGridColumnInfo is invalid. Expecting 4 parts");
        }

        return dataGridColumnInfo;
      }

      throw GetConvertFromException(value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (value is DataGridColumnInfo dataGridColumnInfo && Type.GetTypeCode(destinationType) == TypeCode.String)
      {
        // Width is rounded to whole units before writing, so 123.6 pixels is stored as 124 and the
        // unit type is kept.
        DataGridLength roundedWidth = new DataGridLength(Math.Round(dataGridColumnInfo.Width.Value, 0), dataGridColumnInfo.Width.UnitType);

        string[] parts = new string[]
        {
          dataGridColumnInfo.DisplayIndex.ToString(),
          ((int?)dataGridColumnInfo.SortDirection)?.ToString() ?? string.Empty,
          ((byte)dataGridColumnInfo.Visibility).ToString(),
          dataGridLengthConverter.ConvertToInvariantString(roundedWidth)
        };

        return string.Join(",", parts);
      }

      throw GetConvertToException(value, destinationType);
    }
  }
}
