/*
 * Checks calls that use the session's state: the user set by login, the company set by
 * AsignaEmpresa, and SQL run on the shared database. The tests filter by user or ID because every
 * session writes into the same database.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public class SessionTests
{
    [Fact]
    public void RunsSqlWithValuesAsParameters()
    {
        using (var client = Server.LogIn("ana"))
        {
            object rows;
            string error;
            Server.Sql(client, "CREATE TABLE CIUDADES (CODIGO INTEGER, NOMBRE TEXT)");
            // Values after the statement bind to @p1 and @p2 in order, and the statement gives the
            // number of rows it changed.
            Assert.Equal(1, client.EjecutarSQL(new object[] { "INSERT INTO CIUDADES VALUES (@p1, @p2)", 5, "Cali" }, out rows, out error));
            // A query gives its row count, and its rows come back as packet lines.
            Assert.Equal(1, client.EjecutarSQL(new object[] { "SELECT * FROM CIUDADES WHERE NOMBRE = @p1", "Cali" }, out rows, out error));
            Assert.Equal(new object[] { "CODIGO\tNOMBRE", "5\tCali" }, (object[])rows);
            // A failing statement gives -1, with SQLite's message in error.
            Assert.Equal(-1, client.EjecutarSQL(new object[] { "SELECT * FROM NINGUNA" }, out rows, out error));
            Assert.Contains("no such table: NINGUNA", error);
        }
    }

    [Fact]
    public void GenericCallGetsTheSessionsUserWithTheItems()
    {
        using (var client = Server.LogIn("luis"))
        {
            object dataOut;
            // Generic gives the number of items and puts the user and company ahead of them; no
            // company has been set, so the company is "".
            Assert.Equal(2, client.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "luis", "", "a", "b" }, (object[])dataOut);
            // The test expects DBNull.Value to reach the service as one item, which comes back as
            // "".
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "luis", "", "" }, (object[])dataOut);
        }
    }

    [Fact]
    public void AssignedCompanyIsSeenByLaterCalls()
    {
        using (var client = Server.LogIn("luis"))
        {
            object dataOut;
            client.AsignaEmpresa(new object[] { "ACME" });
            client.Generic(new object[] { "a" }, out dataOut);
            // The company is the second item of Generic's output, after the user.
            Assert.Equal("ACME", ((object[])dataOut)[1]);
        }
    }

    [Fact]
    public void ServerDateIsTheServersNow()
    {
        // The service runs in this process, so its clock is the test's clock, within a minute
        // either way.
        using (var client = Server.LogIn("ana"))
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ProgramPathsGiveACommandLinePerCode()
    {
        using (var client = Server.LogIn("ana"))
        {
            object paths;
            // The folder is the server's base directory, so the test checks only each line's end:
            // the code plus ".exe", a space, then the parameters.
            client.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "/x", "A", "ana", out paths);
            var lines = (object[])paths;
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("NOM001.exe /x", (string)lines[0]);
            Assert.EndsWith("NOM002.exe /x", (string)lines[1]);
        }
    }

    [Fact]
    public void ProgramExitIsRecorded()
    {
        using (var client = Server.LogIn("pedro"))
        {
            // The exit is stored with the session's user, which the query below filters on.
            client.ActualizarSalidas("NOM001");
            Assert.Equal(new object[] { "PROGRAMA\tUSUARIO", "NOM001\tpedro" },
                Server.Sql(client, "SELECT PROGRAMA, USUARIO FROM SALIDAS WHERE USUARIO = @p1", "pedro"));
        }
    }

    [Fact]
    public void RmtReturnsTheNewRecordsId()
    {
        using (var client = Server.LogIn("ana"))
        {
            int id = client.GenerarRMT(new object[] { "R1", "x" });
            // The items are stored joined by tabs, so R1 and x show up as two extra fields after
            // the user.
            Assert.Equal(new object[] { "USUARIO\tDATOS", "ana\tR1\tx" }, Server.Sql(client, "SELECT USUARIO, DATOS FROM RMT WHERE ID = @p1", id));
        }
    }

    [Fact]
    public void CallAfterDisposeFails()
    {
        var client = Server.LogIn("ana");
        client.Dispose();
        // The test expects a call after Dispose to throw COMException.
        Assert.Throws<COMException>(() => client.BuscarFechaServidor());
    }
}
