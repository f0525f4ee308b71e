/*
 * Restarts the hosted service between calls, which drops every session while the static in-memory
 * database, and so the tables, stays. The tests check which KSoProcu calls reconnect and replay
 * the login, which report the drop through their results, and which throw the inactivity message.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public class ReconnectTests
{
    [Fact]
    public void SqlAndRecordsReconnectAndReplayTheLogin()
    {
        using (var client = Server.LogIn("marta"))
        {
            Server.Sql(client, "CREATE TABLE TURNOS (ID INTEGER)");
            Server.Sql(client, "INSERT INTO TURNOS VALUES (7)");
            Server.Restart();
            object rows, dataOut;
            string error;
            // The restart dropped the session, so this call must reconnect and log in again before
            // running the query.
            Assert.Equal(1, client.EjecutarSQL(new object[] { "SELECT ID FROM TURNOS" }, out rows, out error));
            Assert.Equal(new object[] { "ID", "7" }, (object[])rows);
            client.Generic(new object[] { "a" }, out dataOut);
            // Generic runs on the new session, and the user marta there shows that the login was
            // replayed.
            Assert.Equal("marta", ((object[])dataOut)[0]);
            Server.Restart();
            object parameters = DBNull.Value, owner = null;
            int recsOut;
            Assert.Equal("ID\n7", client.AS_GetRecords("TURNOS", -1, out recsOut, 0, "", ref parameters, ref owner));
        }
    }

    [Fact]
    public void LoginOnADroppedConnectionReturnsZeroWithTheError()
    {
        using (var client = Server.LogIn("ana"))
        {
            Server.Restart();
            object dataOut;
            string error;
            // After a drop, the test expects ProgramLogin to return 0 with dataOut 0 and a
            // non-empty error rather than throwing.
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
        }
    }

    [Fact]
    public void CallsWithoutRetryFailWithTheInactivityMessage()
    {
        // Each call below uses its own client, so each is the first call on its connection after
        // the restart.
        using (var generic = Server.LogIn("ana"))
        using (var providers = Server.LogIn("ana"))
        using (var updates = Server.LogIn("ana"))
        {
            // The table exists before the restart, so the apply fails only because the session is
            // gone.
            Server.Sql(updates, "CREATE TABLE ABONOS (ID INTEGER PRIMARY KEY, VALOR INTEGER)");
            Server.Restart();
            object dataOut;
            var ex = Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out dataOut));
            // The expected message is the exception's type name followed directly by the text,
            // with no separator.
            Assert.Equal("System.TimeoutExceptionEl tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
            ex = Assert.Throws<COMException>(() => providers.AS_GetProviderNames());
            Assert.Equal("System.TimeoutExceptionEl tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
            object owner = null;
            int errors;
            ex = Assert.Throws<COMException>(() => updates.AS_ApplyUpdates("ABONOS", "ID\tVALOR\n1\t10", -1, out errors, ref owner));
            Assert.Equal("System.TimeoutExceptionEl tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
        }
    }
}
