using System;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace ValSys.Example
{
    public class Program
    {
        //Usage: ValSys.Example <connection string> <list, such as PLANT> <columns or ""> <IDs or "">
        public static int Main(string[] args)
        {
            //SQLite stands in for the OLE DB provider that ValSys asks for.
            DbProviderFactories.RegisterFactory("System.Data.OleDb", SqliteFactory.Instance);

            ValSys valsys = new ValSys();
            // Fewer than four arguments end in IndexOutOfRangeException, not a usage message.
            if (!valsys.OpenValSysDB(args[0]))
            {
                Console.WriteLine("Could not open the ValSys database.");
                return 1;
            }

            // Enum.Parse is case-sensitive and throws ArgumentException for a name outside
            // ValSysGDEnum.
            ADODB.Recordset rsvalue = valsys.GetValue(Enum.Parse<ValSysGDEnum>(args[1]), args[2], args[3]);
            // GetValue gives null, not an empty recordset, when nothing matches.
            if (rsvalue == null)
                Console.WriteLine("no records");
            else
                for (rsvalue.MoveFirst(); !rsvalue.EOF; rsvalue.MoveNext())
                {
                    string sLine = "";
                    for (int i = 0; i < rsvalue.Fields.Count; i++)
                        sLine += rsvalue.Fields[i].Name + "=" + rsvalue.Fields[i].Value + " ";
                    Console.WriteLine(sLine.TrimEnd());
                }

            valsys.CloseValSysDB();
            return 0;
        }
    }
}
