/*
 * Runs ValSys against a temporary SQLite database and checks the records GetValue returns. The
 * database is built once, when the class is first used, so every test shares one file. xUnit makes
 * a new instance for each test: its constructor opens the database and Dispose closes it. Records
 * flattens each returned recordset into text, which the tests compare with expected strings.
 */
using System;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

namespace ValSys.Tests
{
    //ValSys keeps one static connection, so every test stays in this one class.
    public class ValSysTests : IDisposable
    {
        /// <summary>
        /// Initialised once, before any test's constructor runs, so the provider is registered and
        /// the file is filled before the first OpenValSysDB.
        /// </summary>
        private static readonly string sConnectionString = CreateDatabase();
        private readonly ValSys valsys = new ValSys();

        public ValSysTests()
        {
            valsys.OpenValSysDB(sConnectionString);
        }

        public void Dispose()
        {
            valsys.CloseValSysDB();
        }

        //A temporary database from the shipped ValSys.sql: row 1 of each table holds the table's name, PLANT_LNG holds rows 2 and 3 too.
        private static string CreateDatabase()
        {
            // ValSys asks for the System.Data.OleDb provider, and mapping that name to SQLite's
            // factory lets it open this file.
            DbProviderFactories.RegisterFactory("System.Data.OleDb", SqliteFactory.Instance);
            // The Guid gives each run its own file, so no rows from an earlier run can alter the
            // expected results.
            string sConnection = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            using (SqliteConnection dbConn = new SqliteConnection(sConnection))
            {
                dbConn.Open();
                SqliteCommand dbCommand = dbConn.CreateCommand();
                dbCommand.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ValSys.sql"));
                dbCommand.ExecuteNonQuery();
                // Builds one INSERT for each entry in sqlite_master, and the doubled quotes put
                // the name inside a string literal. For PLANT_LNG this yields INSERT INTO
                // PLANT_LNG VALUES (1, 'PLANT_LNG'); and the empty separator joins the statements,
                // which already end in semicolons.
                dbCommand.CommandText = "SELECT group_concat('INSERT INTO ' || name || ' VALUES (1, ''' || name || ''');', '') FROM sqlite_master";
                dbCommand.CommandText = (string)dbCommand.ExecuteScalar() + "INSERT INTO PLANT_LNG VALUES (2, 'South'), (3, 'East');";
                dbCommand.ExecuteNonQuery();
            }
            return sConnection;
        }

        //Each record as its fields' names and values.
        private static string Records(ADODB.Recordset rsvalue)
        {
            string sRecords = "";
            // MoveFirst resets the cursor, so a recordset can be read again. Fields are joined by
            // a space and each record ends with "; ", as in PLANT_ID=1 NAME=PLANT_LNG; .
            for (rsvalue.MoveFirst(); !rsvalue.EOF; rsvalue.MoveNext())
                for (int i = 0; i < rsvalue.Fields.Count; i++)
                    sRecords += rsvalue.Fields[i].Name + "=" + rsvalue.Fields[i].Value + (i + 1 < rsvalue.Fields.Count ? " " : "; ");
            return sRecords;
        }

        [Fact]
        public void OpenAndCloseValSysDB()
        {
            // The constructor has already opened the database, so this checks closing and
            // reopening on a live connection.
            Assert.True(valsys.CloseValSysDB());
            Assert.True(valsys.OpenValSysDB(sConnectionString));
            Assert.NotNull(valsys.GetValue(ValSysGDEnum.PLANT, "", ""));
            Assert.True(valsys.CloseValSysDB());
            // The file lies in a directory that does not exist, so the open fails and returns
            // false.
            Assert.False(valsys.OpenValSysDB("Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "valsys.db")));
        }

        [Fact]
        public void GetValueWhileClosedThrows()
        {
            valsys.CloseValSysDB();
            Assert.Throws<InvalidOperationException>(() => valsys.GetValue(ValSysGDEnum.PLANT, "", ""));
        }

        [Fact]
        public void GetValueGivesTheRequestedRecordsAndColumns()
        {
            // IDs "1,3" give rows 1 and 3 with all columns. An empty ID list gives all three rows,
            // here limited to the NAME column.
            Assert.Equal("PLANT_ID=1 NAME=PLANT_LNG; PLANT_ID=3 NAME=East; ", Records(valsys.GetValue(ValSysGDEnum.PLANT, "", "1,3")));
            Assert.Equal("NAME=PLANT_LNG; NAME=South; NAME=East; ", Records(valsys.GetValue(ValSysGDEnum.PLANT, "NAME", "")));
            // No row has ID 9, and an empty result comes back as null rather than as an empty
            // recordset.
            Assert.Null(valsys.GetValue(ValSysGDEnum.PLANT, "", "9"));
            //Neither list is read as SQL: a name where an ID belongs matches nothing, a missing comma is refused.
            Assert.Null(valsys.GetValue(ValSysGDEnum.PLANT, "", "South"));
            Assert.Throws<ArgumentException>(() => valsys.GetValue(ValSysGDEnum.PLANT, "PLANT_ID NAME", ""));
        }

        [Theory]
        [InlineData(ValSysGDEnum.CUSTOMER, "CUSTOMER_L", "Customer_ID")]
        [InlineData(ValSysGDEnum.PLANT, "PLANT_LNG", "PLANT_ID")]
        [InlineData(ValSysGDEnum.AREA, "LOCATION_LNG", "LOCATION_ID")]
        [InlineData(ValSysGDEnum.INDUSTRY, "INDUSTRY_LNG", "INDUSTRY_ID")]
        [InlineData(ValSysGDEnum.ENGINEER, "ENGINEER_LNG", "ENGINEER_ID")]
        [InlineData(ValSysGDEnum.ASM, "ASM_LNG", "ASM_ID")]
        [InlineData(ValSysGDEnum.COMPETITOR, "COMPETITOR_LNG", "COMPETITOR_ID")]
        [InlineData(ValSysGDEnum.AGENT, "AGENT_LNG", "AGENT_ID")]
        [InlineData(ValSysGDEnum.PAYMENTTERM, "PAYMENTTERM_LNG", "PAYMENTTERM_ID")]
        [InlineData(ValSysGDEnum.REASONFORLOSTQUOTE, "REASONFORLOSTQUOTE_LNG", "REASONFORLOSTQUOTE_ID")]
        [InlineData(ValSysGDEnum.CUSTOMER_CONTACT, "CUSTOMER_CONTACT_LNG", "CUSTOMER_CONTACT_ID")]
        [InlineData(ValSysGDEnum.ENGINEER_ORDER, "ENGINEER_ORDER_LNG", "ENGINEER_ORDER_ID")]
        [InlineData(ValSysGDEnum.DELIVERY_POINT, "DELIVERY_POINT_LNG", "DELIVERY_POINT_ID")]
        [InlineData(ValSysGDEnum.PACKING, "PACKING_LNG", "PACKING_ID")]
        [InlineData(ValSysGDEnum.STATUS, "STATUS_M", "STATUS_ID")]
        [InlineData(ValSysGDEnum.CURRENCY_TYPE, "CURRENCY_LNG", "CURRENCY_ID")]
        [InlineData(ValSysGDEnum.PROJECT_TYPE, "ProjectType_LNG", "ProjectType_ID")]
        public void GetValueReadsEachListFromItsOwnTable(ValSysGDEnum eRequestedCtrl, string sTable, string sIDColumn)
        {
            // Row 1's NAME holds its table's name, so the match shows which table each list reads
            // and which ID column it filters on.
            Assert.Equal(sIDColumn + "=1 NAME=" + sTable + "; ", Records(valsys.GetValue(eRequestedCtrl, "", "1")));
        }
    }
}
