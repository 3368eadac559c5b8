/*
 * Gives COM clients read access to a set of lookup tables over one OleDb connection. The
 * connection is a static field shared by every instance, so OpenValSysDB must succeed before
 * GetValue, and CloseValSysDB releases it. GetValue checks the column list, turns a
 * comma-separated ID list into numbered parameters, picks the table and ID column from the enum,
 * runs the SELECT and copies each row into a new in-memory ADODB Recordset. An empty result comes
 * back as null rather than an empty Recordset.
 */
using System;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace ValSys
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach the class only through ValSysGDInterface, so
    /// public members outside it, such as sQuery, are seen only by .NET callers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ValSys")]
    [Guid("C9D0D70D-A3D0-48CE-B02E-BFFC51E999E3")]
    public class ValSys : ValSysGDInterface
    {
        #region Variable Declaration
        /// <summary>
        /// Replaced on every GetValue call and closed or disposed before that call returns a
        /// result.
        /// </summary>
        private DbCommand dbCommand;
        private DbDataReader dbReader;
        /// <summary>
        /// Keeps the text of the last query GetValue built, placeholders included.
        /// </summary>
        public string sQuery = string.Empty;
        /// <summary>
        /// The factory is resolved once for the type, and all instances open, query and close this
        /// one connection object.
        /// </summary>
        private static DbProviderFactory dbfactory = DbProviderFactories.GetFactory("System.Data.OleDb");
        private static DbConnection ValSysDBConn = dbfactory.CreateConnection();
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false instead of throwing when setting the connection string or opening fails,
        /// so callers must check the result before calling GetValue.
        /// </summary>
        public bool OpenValSysDB(string sConnectionString)
        {
            try
            {
                ValSysDBConn.ConnectionString = sConnectionString;
                ValSysDBConn.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Any exception from Close is reported as false.
        /// </summary>
        public bool CloseValSysDB()
        {
            try
            {
                ValSysDBConn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public ADODB.Recordset GetValue(ValSysGDEnum eRequestedCtrl, string sColumnName, string sRequestedRecord)
        {
            try
            {
                ADODB.Recordset rsvalue;

                object[] fValues;
                object[] fieldNames;

                //If there is no column defined then assume all.
                if (sColumnName == "") sColumnName = " * ";
                //Only column names may reach the query.
                else if (!Regex.IsMatch(sColumnName, @"^\s*(\*|\w+(\s*,\s*\w+)*)\s*$"))
                    throw new ArgumentException("Not a list of column names: " + sColumnName, "sColumnName");

                //The requested records reach the query as parameters, one for each ID.
                string[] sRecordIDs = sRequestedRecord.Split(',');
                // A non-empty list such as "3,9,4" becomes "@ID0,@ID1,@ID2", one placeholder per
                // Split element, so sRecordIDs and the parameter loop below stay the same length.
                // An empty string still splits into one empty element, but gets no placeholder.
                if (sRequestedRecord != "")
                {
                    sRequestedRecord = "@ID0";
                    for (int i = 1; i < sRecordIDs.Length; i++) sRequestedRecord += ",@ID" + i;
                }

                //Set the query string to blank first
                sQuery = "";
                //Get the specified record.
                switch (eRequestedCtrl)
                {
                    // Each case pairs one enum member with its table and ID column; without IDs
                    // the IN clause is left out and the whole table is read.
                    case ValSysGDEnum.CUSTOMER:
                        sQuery = "SELECT " + sColumnName + " FROM CUSTOMER_L";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE Customer_ID in (" + sRequestedRecord + ")";                       

                        break;

                    case ValSysGDEnum.PLANT:
                        sQuery = "SELECT " + sColumnName + " FROM PLANT_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE PLANT_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.AGENT:
                        sQuery = "SELECT " + sColumnName + " FROM AGENT_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE AGENT_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.AREA:
                        sQuery = "SELECT " + sColumnName + " FROM LOCATION_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE LOCATION_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.ASM:
                        sQuery = "SELECT " + sColumnName + " FROM ASM_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE ASM_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.COMPETITOR:
                        sQuery = "SELECT " + sColumnName + " FROM COMPETITOR_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE COMPETITOR_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.ENGINEER:
                        sQuery = "SELECT " + sColumnName + " FROM ENGINEER_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE ENGINEER_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.INDUSTRY:
                        sQuery = "SELECT " + sColumnName + " FROM INDUSTRY_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE INDUSTRY_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.PAYMENTTERM:
                        sQuery = "SELECT " + sColumnName + " FROM PAYMENTTERM_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE PAYMENTTERM_ID in (" + sRequestedRecord + ")";

                        break;


                    case ValSysGDEnum.CUSTOMER_CONTACT:
                        sQuery = "SELECT " + sColumnName + " FROM CUSTOMER_CONTACT_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE CUSTOMER_CONTACT_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.DELIVERY_POINT:
                        sQuery = "SELECT " + sColumnName + " FROM DELIVERY_POINT_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE DELIVERY_POINT_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.ENGINEER_ORDER:
                        sQuery = "SELECT " + sColumnName + " FROM ENGINEER_ORDER_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE ENGINEER_ORDER_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.PACKING:
                        sQuery = "SELECT " + sColumnName + " FROM PACKING_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE PACKING_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.REASONFORLOSTQUOTE:
                        sQuery = "SELECT " + sColumnName + " FROM REASONFORLOSTQUOTE_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE REASONFORLOSTQUOTE_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.STATUS:
                        sQuery = "SELECT " + sColumnName + " FROM STATUS_M";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE STATUS_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.CURRENCY_TYPE:
                        sQuery = "SELECT " + sColumnName + " FROM CURRENCY_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE CURRENCY_ID in (" + sRequestedRecord + ")";

                        break;

                    case ValSysGDEnum.PROJECT_TYPE:
                        sQuery = "SELECT " + sColumnName + " FROM ProjectType_LNG";

                        if (sRequestedRecord != "")
                            sQuery += " WHERE ProjectType_ID in (" + sRequestedRecord + ")";

                        break;

                    // An enum value without a case leaves the command text empty.
                    default:
                        sQuery = "";
                        break;
                }

                dbCommand = ValSysDBConn.CreateCommand();
                dbCommand.CommandText = sQuery;
                // The rewritten list is non-empty exactly when IDs were passed, so an empty
                // request binds no parameters.
                if (sRequestedRecord != "")
                    for (int i = 0; i < sRecordIDs.Length; i++)
                    {
                        DbParameter dbParameter = dbCommand.CreateParameter();
                        dbParameter.ParameterName = "@ID" + i;
                        // Each value is the trimmed text of one ID, passed as a string, and
                        // parameters are added in placeholder order, @ID0 first.
                        dbParameter.Value = sRecordIDs[i].Trim();
                        dbCommand.Parameters.Add(dbParameter);
                    }

                dbReader = dbCommand.ExecuteReader();

                // Stays null when the reader has no rows, so the caller receives null.
                rsvalue = null;

                if ((!dbReader.IsClosed & dbReader.HasRows))
                {
                    rsvalue = new ADODB.Recordset();

                    // fValues is refilled by GetValues for each row, and fieldNames keeps the
                    // column order AddNew pairs those values with.
                    fValues = new object[dbReader.FieldCount];
                    fieldNames = new object[dbReader.FieldCount];

                    for (int i = 0; i < dbReader.FieldCount; i++)
                    {
                        fieldNames[i] = dbReader.GetName(i);
                        // Every column becomes a variant field sized by the length of its name, so
                        // the Recordset keeps source names and order but not source types.
                        rsvalue.Fields.Append(fieldNames[i].ToString(), ADODB.DataTypeEnum.adVariant, fieldNames[i].ToString().Length
                           , ADODB.FieldAttributeEnum.adFldFixed, Type.Missing);
                    }
                    // Opening with no source or connection creates a standalone Recordset holding
                    // only the fields appended above.
                    rsvalue.Open(Type.Missing, Type.Missing
                                  , ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, -1);

                    while (dbReader.Read())
                    {
                        dbReader.GetValues(fValues);
                        rsvalue.AddNew(fieldNames, fValues);
                    }

                    // The connection itself stays open for later calls.
                    if (!dbReader.IsClosed) dbReader.Close();
                    dbCommand.Dispose();
                    return rsvalue;
                }
                else
                {
                    if (!dbReader.IsClosed) dbReader.Close();
                    dbCommand.Dispose();
                    return rsvalue;
                }
            }
            catch (Exception ex)
            {
                // Errors from validation, execution or copying reach the caller, unlike the open
                // and close methods, which return false.
                throw ex;
            }
        }
        #endregion

    }
}
