/*
 * Gives SqlDataReader typed getters that take a column name instead of an ordinal. Each resolves
 * the name with GetOrdinal on every call, then delegates to the reader's own ordinal getter for
 * the current row. All of them except GetImage throw on a NULL column value, so callers check
 * IsDBNull first for nullable columns.
 */
using System;
using System.Data.SqlClient;

namespace IxsaRen.ExchangeRateImport.Extensions
{
	#region main component

	/// <summary>
	/// Extensions for the SqlDataReader object.
	/// </summary>

	[System.Diagnostics.DebuggerStepThrough]
	public static class SqlDataReaderExtensions
	{
		#region multi method

		public static bool GetBoolean(this SqlDataReader sqlDataReader, string columnName)
		{
			if (sqlDataReader == null) { throw new ArgumentNullException("sqlDataReader"); }

			// GetOrdinal throws IndexOutOfRangeException when no column has that name; the lookup
			// repeats for every row read.
			return sqlDataReader.GetBoolean( sqlDataReader.GetOrdinal(columnName) );
		}
		#endregion //method

		#region multi method

		public static DateTime GetDateTime(this SqlDataReader sqlDataReader, string columnName)
		{
			if (sqlDataReader == null) { throw new ArgumentNullException("sqlDataReader"); }

			return sqlDataReader.GetDateTime( sqlDataReader.GetOrdinal(columnName) );
		}
		#endregion //method

		#region multi method

		public static decimal GetDecimal(this SqlDataReader sqlDataReader, string columnName)
		{
			if (sqlDataReader == null) { throw new ArgumentNullException("sqlDataReader"); }

			return sqlDataReader.GetDecimal( sqlDataReader.GetOrdinal(columnName) );
		}
		#endregion //method

		#region multi method

		public static byte[] GetImage(this SqlDataReader sqlDataReader, string columnName)
		{
			if (sqlDataReader == null) { throw new ArgumentNullException("sqlDataReader"); }

			// GetValue with an as-cast returns null both for a NULL column and for a non-binary
			// value, instead of throwing like the typed getters.
			return sqlDataReader.GetValue( sqlDataReader.GetOrdinal(columnName) ) as byte[];
		}
		#endregion //method

		#region multi method

		public static short GetInt16(this SqlDataReader sqlDataReader, string columnName)
		{
			if (sqlDataReader == null) { throw new ArgumentNullException("sqlDataReader"); }

			// GetInt16 does not convert, so the column must be smallint; an int column throws
			// InvalidCastException.
			return sqlDataReader.GetInt16( sqlDataReader.GetOrdinal(columnName) );
		}
		#endregion //method

		#region multi method

		public static int GetInt32(this SqlDataReader sqlDataReader, string columnName)
		{
			if (sqlDataReader == null) { throw new ArgumentNullException("sqlDataReader"); }

			return sqlDataReader.GetInt32( sqlDataReader.GetOrdinal(columnName) );
		}
		#endregion //method

		#region multi method

		public static string GetString(this SqlDataReader sqlDataReader, string columnName)
		{
			if (sqlDataReader == null) { throw new ArgumentNullException("sqlDataReader"); }

			return sqlDataReader.GetString( sqlDataReader.GetOrdinal(columnName) );
		}
		#endregion //method
	}
	#endregion
}
