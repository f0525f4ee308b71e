// Stand-in for the application server's service behind IKSoProcuWCF. Every answer comes from its input, the
// session (user and company) and one in-memory SQLite database that all sessions share while the process lives.
// A provider name is a table name. Mono's WCF carries nothing nested, so rows travel as text: a packet is a line
// of column names, then a line per row, fields separated by tabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Mono.Data.Sqlite;
using KSoProcuBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKSoProcuWCF
    {
        static readonly SqliteConnection Db = OpenDb();
        string user = "", company = "";

        static SqliteConnection OpenDb()
        {
            var db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            return db;
        }

        static string Item(object[] items, int index)
        {
            return items != null && items.Length > index ? Convert.ToString(items[index]) : "";
        }

        /// <summary>
        /// Runs sql with values as @p1, @p2...; a query gives its packet's lines, with at most max rows where
        /// max >= 0, and counts its rows; another statement gives null and counts the rows it changed.
        /// </summary>
        static List<string> Run(string sql, IEnumerable<object> values, int max, out int count)
        {
            lock (Db)
                using (var command = new SqliteCommand(sql, Db))
                {
                    int n = 0;
                    foreach (object value in values ?? new object[0])
                        command.Parameters.AddWithValue("@p" + ++n, value ?? DBNull.Value);
                    using (var reader = command.ExecuteReader())
                    {
                        count = reader.RecordsAffected;
                        if (reader.FieldCount == 0) return null;
                        var fields = new object[reader.FieldCount];
                        var lines = new List<string> { string.Join("\t", Enumerable.Range(0, fields.Length).Select(reader.GetName)) };
                        while ((max < 0 || lines.Count <= max) && reader.Read())
                        {
                            reader.GetValues(fields);
                            lines.Add(string.Join("\t", fields));
                        }
                        count = lines.Count - 1;
                        return lines;
                    }
                }
        }

        static List<string> Query(string sql, params object[] values)
        {
            int count;
            return Run(sql, values, -1, out count);
        }

        static string First(List<string> lines)
        {
            return lines.Count > 1 ? lines[1].Split('\t')[0] : null;
        }

        static string Table(string provider)
        {
            return "\"" + provider + "\"";
        }

        static string[] Columns(string provider)
        {
            return Query("SELECT * FROM " + Table(provider) + " LIMIT 0")[0].Split('\t');
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = Item(pDataIN, 0), password = Item(pDataIN, 1);
            pDataOUT = null;
            pStError = name == "" ? "The user is missing" : password == "" ? "The password is missing" : "";
            if (pStError != "") return 1;
            user = name;
            pDataOUT = new object[] { name };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = Item(pDataIN, 0);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { user, company }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            try
            {
                int count;
                List<string> lines = Run(Item(pDataIN, 0), pDataIN.Skip(1), -1, out count);
                if (lines != null) pDataOUT = lines.ToArray<object>();
                return count;
            }
            catch (SqliteException ex)
            {
                pStError = ex.Message;
                return -1;
            }
        }

        public object AS_GetProviderNames()
        {
            return string.Join("\n", Query("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name").Skip(1));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return string.Join("\t", Columns(ProviderName));
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            string sql = CommandText == "" ? "SELECT * FROM " + Table(ProviderName) : CommandText;
            return string.Join("\n", Run(sql, Params, Count, out RecsOut));
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            string sql = "SELECT * FROM " + Table(ProviderName) + " WHERE " + Table(Columns(ProviderName)[0]) + " = @p1";
            return string.Join("\n", Query(sql, Row));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return First(Query(Item(Data, 0), Data.Skip(1).ToArray()));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            string[] lines = ((string)Delta).Split('\n');
            string[] columns = lines[0].Split('\t');
            string sql = "INSERT INTO " + Table(ProviderName) + " (" + string.Join(", ", columns.Select(Table))
                + ") VALUES (" + string.Join(", ", columns.Select((column, i) => "@p" + (i + 1))) + ")";
            var errors = new List<string>();
            foreach (string row in lines.Skip(1))
            {
                if (MaxErrors >= 0 && errors.Count > MaxErrors) break;
                try
                {
                    Query(sql, row.Split('\t'));
                }
                catch (SqliteException ex)
                {
                    errors.Add(ex.Message);
                }
            }
            ErrorCount = errors.Count;
            return errors.Count == 0 ? null : string.Join("\n", errors);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                Query(CommandText, Params);
            }
            catch (SqliteException ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Query("CREATE TABLE IF NOT EXISTS SALIDAS (PROGRAMA TEXT, USUARIO TEXT, FECHA TEXT); INSERT INTO SALIDAS VALUES (@p1, @p2, @p3)",
                pStCodProg, user, DateTime.Now.ToString("s"));
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            pDataOUT = pArrPrograma.Select(code => (object)(Path.Combine(folder, code + ".exe") + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return int.Parse(First(Query("CREATE TABLE IF NOT EXISTS RMT (ID INTEGER PRIMARY KEY AUTOINCREMENT, USUARIO TEXT, DATOS TEXT);"
                + " INSERT INTO RMT (USUARIO, DATOS) VALUES (@p1, @p2); SELECT last_insert_rowid()", user, string.Join("\t", pDataIN))));
        }
    }
}
