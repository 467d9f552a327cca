/*
 * Wraps the repetitive ADO.NET steps of building typed SqlParameter objects, reading output values
 * back and setting command text. Each Add method creates a parameter with a fixed SQL type,
 * attaches it to the command's collection and returns it. Overloads without a value create output
 * parameters; overloads with a value create input parameters, where null references and empty
 * nullables become DBNull. The provider fills output values only when the command runs, so the Get
 * methods are read after execution and turn DBNull into null. The Set methods fill CommandText and
 * CommandType, one of them first putting a database name into a placeholder.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxsaRen.ExchangeRateImport.Extensions
{
	#region main component

	/// <summary>
	/// Extensions for the SqlCommand object.
	/// </summary>

	[System.Diagnostics.DebuggerStepThrough]
	public static class SqlCommandExtensions
	{
		#region multi method

		/// <summary>Set a 'SqlParameter' object for the data type 'BigInt', with the parameter direction to 'output'.</summary>
		public static SqlParameter AddBigInt(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Output direction with no Value: the provider fills Value when the command executes,
			// and GetBigInt reads it back under the same name.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.BigInt){ Direction = ParameterDirection.Output };

			// Adding to the collection binds the parameter to this command; the returned object is
			// the same instance, so a caller can keep it and read Value directly later.
			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddBigInt(this SqlCommand sqlCommand, string name, long value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// The long is boxed into Value; BigInt has no nullable overload, so NULL cannot be
			// sent through these helpers for this type.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.BigInt){ Direction = ParameterDirection.Input, Value = value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddBoolean(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// SqlDbType.Bit pairs with bool, which GetBoolean later unboxes as bool?.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Bit){ Direction = ParameterDirection.Output };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddBoolean(this SqlCommand sqlCommand, string name, bool value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Bit){ Direction = ParameterDirection.Input, Value = value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddBytes(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Image is the legacy binary large-object type; its values travel as byte[].
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Image){ Direction = ParameterDirection.Output };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddBytes(this SqlCommand sqlCommand, string name, byte[] value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// A null array becomes DBNull.Value so the database receives NULL; the object cast
			// gives both branches of the conditional a common type.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Image){ Direction = ParameterDirection.Input, Value = value == null ? DBNull.Value : (object)value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddDateTime(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// SqlDbType.DateTime has a narrower range and coarser precision than .NET DateTime, so
			// default(DateTime) is rejected at execution and finer ticks are rounded.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.DateTime){ Direction = ParameterDirection.Output };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddDateTime(this SqlCommand sqlCommand, string name, DateTime value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.DateTime){ Direction = ParameterDirection.Input, Value = value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddDateTime(this SqlCommand sqlCommand, string name, DateTime? value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// HasValue picks between the boxed DateTime and DBNull: null sends NULL, while a set
			// value behaves like the non-nullable overload.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.DateTime){ Direction = ParameterDirection.Input, Value = value.HasValue ? (object)value.Value : DBNull.Value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddDecimal(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Precision 19 with scale 5 leaves 14 digits before the point and 5 after; a value
			// such as 1.234567 carries more fractional digits than this scale holds, and one with
			// 15 integer digits does not fit at all.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Decimal){ Precision = 19, Scale = 5, Direction = ParameterDirection.Output };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddDecimal(this SqlCommand sqlCommand, string name, decimal value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Decimal){ Precision = 19, Scale = 5, Direction = ParameterDirection.Input, Value = value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddDecimal(this SqlCommand sqlCommand, string name, decimal? value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Same precision and scale as the other AddDecimal overloads, with an empty nullable
			// sent as NULL.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Decimal){ Precision = 19, Scale = 5, Direction = ParameterDirection.Input, Value = value.HasValue ? (object)value.Value : DBNull.Value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddDecimal7(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Scale 7 under precision 19 leaves 12 integer digits, so the largest value is
			// 999999999999.9999999: two more fractional places than AddDecimal, two fewer integer
			// digits.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Decimal){ Precision = 19, Scale = 7, Direction = ParameterDirection.Output };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddDecimal7(this SqlCommand sqlCommand, string name, decimal value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Decimal){ Precision = 19, Scale = 7, Direction = ParameterDirection.Input, Value = value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddDecimal10(this SqlCommand sqlCommand, string name, decimal value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Precision 20, scale 10 gives 10 digits on each side of the point; this decimal
			// helper has neither an output nor a nullable overload.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Decimal){ Precision = 20, Scale = 10, Direction = ParameterDirection.Input, Value = value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddInt(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Int){ Direction = ParameterDirection.Output };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddInt(this SqlCommand sqlCommand, string name, int value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Int){ Direction = ParameterDirection.Input, Value = value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddShort(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// SmallInt holds -32768 to 32767, the same range as short.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.SmallInt){ Direction = ParameterDirection.Output };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddShort(this SqlCommand sqlCommand, string name, short value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.SmallInt){ Direction = ParameterDirection.Input, Value = value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddString(this SqlCommand sqlCommand, string name, int size)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Size is the maximum length for VarChar; for an output parameter a longer returned
			// value is cut to Size characters.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.VarChar, size){ Direction = ParameterDirection.Output };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		public static SqlParameter AddString(this SqlCommand sqlCommand, string name, int size, string value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// VarChar is non-Unicode, so characters outside the server's code page may not
			// survive; the ?? with the object cast turns a null string into DBNull.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.VarChar, size){ Direction = ParameterDirection.Input, Value = value ?? (object)DBNull.Value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}

		public static SqlParameter AddText(this SqlCommand sqlCommand, string name, string value)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Text is the legacy large non-Unicode type and takes no size argument, so no length
			// limit is declared here.
			SqlParameter sqlParameter = new SqlParameter(name, SqlDbType.Text){ Direction = ParameterDirection.Input, Value = value ?? (object)DBNull.Value };

			sqlCommand.Parameters.Add(sqlParameter);
			return sqlParameter;
		}
		#endregion //method

		#region multi method

		public static long? GetBigInt(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			// Parameters[name] throws when the command has no parameter with that name; DBNull,
			// which an SQL NULL output produces, maps to null.
			if ( sqlCommand.Parameters[name].Value == DBNull.Value ) { return null; }

			// The cast unboxes rather than converts, so Value must hold a boxed long; a boxed int
			// would throw InvalidCastException. A null Value, as on an output parameter before
			// execution, yields null.
			return (long?)( sqlCommand.Parameters[name].Value );
		}

		public static bool? GetBoolean(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			if ( sqlCommand.Parameters[name].Value == DBNull.Value ) { return null; }

			return (bool?)( sqlCommand.Parameters[name].Value );
		}

		public static DateTime? GetDateTime(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			if ( sqlCommand.Parameters[name].Value == DBNull.Value ) { return null; }

			return (DateTime?)( sqlCommand.Parameters[name].Value );
		}

		public static decimal? GetDecimal(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			if ( sqlCommand.Parameters[name].Value == DBNull.Value ) { return null; }

			return (decimal?)( sqlCommand.Parameters[name].Value );
		}

		public static int? GetInt(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			if ( sqlCommand.Parameters[name].Value == DBNull.Value ) { return null; }

			return (int?)( sqlCommand.Parameters[name].Value );
		}

		public static short? GetShort(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			if ( sqlCommand.Parameters[name].Value == DBNull.Value ) { return null; }

			return (short?)( sqlCommand.Parameters[name].Value );
		}

		public static string GetString(this SqlCommand sqlCommand, string name)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			if ( sqlCommand.Parameters[name].Value == DBNull.Value ) { return null; }

			// A non-string object in Value makes this cast throw InvalidCastException.
			return (string)( sqlCommand.Parameters[name].Value );
		}
		#endregion //method

		#region multi method

		/// <summary>Set the 'CommandText' an 'CommandType' property for a SQL-statement.</summary>
		public static void SetSqlStatement(this System.Data.Common.DbCommand sqlCommand, string sqlStatement)
		{
			// CommandType.Text makes the provider run CommandText as an SQL batch; parameters
			// already added stay on the command.
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }

			sqlCommand.CommandText = sqlStatement;
			sqlCommand.CommandType = CommandType.Text;
		}
		#endregion

		public static void SetSqlStatement(this System.Data.Common.DbCommand sqlCommand, string sqlStatement, string systemDatabase)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }
			if (sqlStatement == null) { throw new ArgumentNullException("sqlStatement"); }
			// A blank name also raises ArgumentNullException, so null and whitespace look the same
			// to callers catching by type.
			if (string.IsNullOrWhiteSpace(systemDatabase)) { throw new ArgumentNullException("systemDatabase"); }

			// Every occurrence of the bracketed placeholder, matched case-sensitively, becomes the
			// database name quoted as an identifier; closing brackets are doubled first, so
			// sales]db becomes [sales]]db] and the name cannot end the identifier early.
			SetSqlStatement(sqlCommand, sqlStatement.Replace("[DYNAMICS]", "[" + systemDatabase.Replace("]", "]]") + "]"));
		}


		#region multi method

		/// <summary>Set the 'CommandText' an 'CommandType' property for a store procedure.</summary>
		public static void SetStoredProcedure(this System.Data.Common.DbCommand sqlCommand, string storeProcedure)
		{
			if (sqlCommand == null) { throw new ArgumentNullException("sqlCommand"); }

			sqlCommand.CommandText = storeProcedure;
			// StoredProcedure makes CommandText a procedure name, and the provider matches
			// parameters to it by name.
			sqlCommand.CommandType = CommandType.StoredProcedure;
		}
		#endregion
	}
	#endregion
}
