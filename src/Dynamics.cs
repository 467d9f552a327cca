using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using IxsaRen.ExchangeRateImport.Extensions;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// Reads and writes the multicurrency tables of a Dynamics GP system database. Values go in as
    /// parameters; the system database's name enters the SQL only through the [DYNAMICS] token of
    /// SetSqlStatement.
    /// </summary>
    internal static class Dynamics
    {
        /// <summary>
        /// GP's empty date, and the day that TIME1 puts its time of day on.
        /// </summary>
        private static readonly DateTime EmptyDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// The databases on the server that hold SY01500, the mark of a GP system database. A
        /// SqlException becomes the response's Message.
        /// </summary>
        internal static GetSystemDatabasesResponse GetSystemDatabases(Config config)
        {
            try
            {
                var systemDatabases = new List<DynamicsInfo>();
                using (var connection = new SqlConnection(ConnectionString(config)))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.SetSqlStatement("SELECT name FROM sys.databases WHERE state = 0 AND HAS_DBACCESS(name) = 1 AND OBJECT_ID(QUOTENAME(name) + N'.dbo.SY01500', N'U') IS NOT NULL ORDER BY name");
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            systemDatabases.Add(new DynamicsInfo(reader.GetString("name")));
                        }
                    }
                }

                return new GetSystemDatabasesResponse(systemDatabases);
            }
            catch (SqlException ex)
            {
                return new GetSystemDatabasesResponse(ex.Message);
            }
        }

        /// <summary>
        /// The currencies (MC40200) and exchange tables (MC40300) of the selected system database,
        /// trimmed of GP's padding. A SqlException becomes the response's Message.
        /// </summary>
        internal static GetDynamicsInfoResponse GetDynamicsInfo(Config config)
        {
            try
            {
                var dynamicsInfo = new DynamicsInfo(config.SelectedSystemDatabase);
                using (var connection = new SqlConnection(ConnectionString(config)))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.SetSqlStatement("SELECT CURNCYID, ISOCURRC FROM [DYNAMICS].dbo.MC40200 ORDER BY CURNCYID", config.SelectedSystemDatabase);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            dynamicsInfo.Currencies.Add(new Currency { CurrencyId = reader.GetString("CURNCYID").Trim(), CurrencyCode = reader.GetString("ISOCURRC").Trim() });
                        }
                    }

                    command.SetSqlStatement("SELECT EXGTBLID, CURNCYID FROM [DYNAMICS].dbo.MC40300 ORDER BY EXGTBLID", config.SelectedSystemDatabase);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            dynamicsInfo.ExchangeTables.Add(new ExchangeTable { ExchangeTableId = reader.GetString("EXGTBLID").Trim(), CurrencyId = reader.GetString("CURNCYID").Trim() });
                        }
                    }
                }

                return new GetDynamicsInfoResponse(dynamicsInfo);
            }
            catch (SqlException ex)
            {
                return new GetDynamicsInfoResponse(ex.Message);
            }
        }

        /// <summary>
        /// Saves one rate into MC00100: the row of the table, date and time is updated, else one is
        /// inserted.
        /// </summary>
        internal static void SaveExchangeRate(Config config, string exchangeTableId, string currencyId, DateTime dateTime, decimal rate)
        {
            using (var connection = new SqlConnection(ConnectionString(config)))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.SetSqlStatement(
                    "UPDATE [DYNAMICS].dbo.MC00100 SET XCHGRATE = @XCHGRATE WHERE EXGTBLID = @EXGTBLID AND EXCHDATE = @EXCHDATE AND TIME1 = @TIME1;"
                    + " IF @@ROWCOUNT = 0 INSERT INTO [DYNAMICS].dbo.MC00100 (EXGTBLID, CURNCYID, EXCHDATE, TIME1, XCHGRATE, EXPNDATE)"
                    + " VALUES (@EXGTBLID, @CURNCYID, @EXCHDATE, @TIME1, @XCHGRATE, @EXPNDATE)",
                    config.SelectedSystemDatabase);
                command.AddString("@EXGTBLID", 15, exchangeTableId);
                command.AddString("@CURNCYID", 15, currencyId);
                command.AddDateTime("@EXCHDATE", dateTime.Date);
                command.AddDateTime("@TIME1", EmptyDate + dateTime.TimeOfDay);
                command.AddDecimal7("@XCHGRATE", rate);
                command.AddDateTime("@EXPNDATE", EmptyDate);
                command.ExecuteNonQuery();
            }
        }

        private static string ConnectionString(Config config)
        {
            return new SqlConnectionStringBuilder
            {
                DataSource = config.SqlServer,
                UserID = config.SqlUserId,
                Password = Crypt.Decrypt(config.SqlPassword)
            }.ConnectionString;
        }
    }
}
