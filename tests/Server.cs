using System.ServiceModel;
using KSoProcuBD;
using Xunit;

// The tests restart the one in-process stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The stand-in's service hosted in-process, and KSoProcu joined to it as the COM client does.
/// </summary>
static class Server
{
    const string Address = "net.tcp://localhost:8531/KSoProcu";
    static ServiceHost host = AppServer.Program.Open(Address);

    public static void Restart()
    {
        host.Close();
        host = AppServer.Program.Open(Address);
    }

    public static KSoProcu Connect()
    {
        var client = new KSoProcu();
        client.Set_Appserver("NetTcpBinding_IKSoProcuWCF", Address);
        return client;
    }

    public static KSoProcu LogIn(string user)
    {
        KSoProcu client = Connect();
        object dataOut;
        string error;
        Assert.Equal(0, client.ProgramLogin(new object[] { user, "secreto" }, out dataOut, out error));
        return client;
    }

    public static object[] Sql(KSoProcu client, params object[] dataIn)
    {
        object rows;
        string error;
        Assert.NotEqual(-1, client.EjecutarSQL(dataIn, out rows, out error));
        return (object[])rows;
    }
}
