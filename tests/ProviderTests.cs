/*
 * Runs KSoProcu's provider calls against tables the test first makes through EjecutarSQL. The
 * tests check text packets: column names, then one tab-separated line per row, joined by newlines.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public class ProviderTests
{
    [Fact]
    public void ReadsProviderData()
    {
        using (var client = Server.LogIn("ana"))
        {
            Server.Sql(client, "CREATE TABLE LIBROS (ID INTEGER, TITULO TEXT)");
            Server.Sql(client, "INSERT INTO LIBROS VALUES (1, 'Uno'), (2, 'Dos'), (3, 'Tres')");
            object owner = null, parameters = DBNull.Value;
            int recsOut;
            Assert.Contains("LIBROS", ((string)client.AS_GetProviderNames()).Split('\n'));
            Assert.Equal("ID\tTITULO", client.AS_GetParams("LIBROS", ref owner));
            // With Count 2, reading stops once the header plus two rows are in (3 lines > 2), so
            // the third book is left out and recsOut is 2.
            Assert.Equal("ID\tTITULO\n1\tUno\n2\tDos", client.AS_GetRecords("LIBROS", 2, out recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal(2, recsOut);
            // The test expects the DBNull.Value passed as Params to come back as "".
            Assert.Equal("", parameters);
            object filter = new object[] { 2 };
            // Count -1 means no row limit; @p1 takes 2 from filter, so rows 2 and 3 match.
            Assert.Equal("ID\tTITULO\n2\tDos\n3\tTres", client.AS_GetRecords("LIBROS", -1, out recsOut, 0, "SELECT * FROM LIBROS WHERE ID >= @p1", ref filter, ref owner));
            // The row value is compared with the table's first column, here ID.
            Assert.Equal("ID\tTITULO\n3\tTres", client.AS_RowRequest("LIBROS", 3, 0, ref owner));
            // Only the first field of the first row comes back.
            Assert.Equal("Dos", client.AS_DataRequest("LIBROS", new object[] { "SELECT TITULO FROM LIBROS WHERE ID = @p1", 2 }));
        }
    }

    [Fact]
    public void WritesProviderData()
    {
        using (var client = Server.LogIn("ana"))
        {
            Server.Sql(client, "CREATE TABLE PAGOS (ID INTEGER PRIMARY KEY, VALOR INTEGER)");
            object owner = null, value = 5;
            int errors;
            // No failed insert gives a null answer, which the test expects to arrive as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("PAGOS", "ID\tVALOR\n1\t10\n2\t20", -1, out errors, ref owner));
            Assert.Equal(0, errors);
            // IDs 1 and 2 already exist, so those two inserts fail and only row 3 goes in; -1 sets
            // no error limit.
            Assert.NotEqual(DBNull.Value, client.AS_ApplyUpdates("PAGOS", "ID\tVALOR\n1\t30\n3\t40\n2\t50", -1, out errors, ref owner));
            Assert.Equal(2, errors);
            client.AS_Execute("PAGOS", "UPDATE PAGOS SET VALOR = VALOR + @p1", ref value, ref owner);
            // After +5 the values 10, 20 and 40 become 15, 25 and 45, which sum to 85.
            Assert.Equal("85", client.AS_DataRequest("PAGOS", new object[] { "SELECT SUM(VALOR) FROM PAGOS" }));
            var ex = Assert.Throws<COMException>(() => client.AS_Execute("PAGOS", "UPDATE NADA SET X = 1", ref value, ref owner));
            Assert.Contains("no such table: NADA", ex.Message);
        }
    }
}
