// Does the COM client's part: creates KSoProcu and calls it in the client's order.
// Arguments: address user password company [statement ...]
using System;
using KSoProcuBD;

class Program
{
    static void Main(string[] args)
    {
        var client = new KSoProcu();
        // The first argument is the service address; the name selects the configured client
        // endpoint for the net.tcp binding.
        client.Set_Appserver("NetTcpBinding_IKSoProcuWCF", args[0]);

        object dataOut;
        string error;
        // Login gives 1 with a message when refused, so the error text is printed only in that
        // case.
        int login = client.ProgramLogin(new object[] { args[1], args[2] }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + login + (login == 1 ? " " + error : ""));

        client.AsignaEmpresa(new object[] { args[3] });

        // Every argument from the fifth on is run as a statement of its own, in order.
        for (int i = 4; i < args.Length; i++)
        {
            int result = client.EjecutarSQL(new object[] { args[i] }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + result + "  " + args[i]);
            if (result == -1) Console.WriteLine("  " + error);
            // dataOut can come back null, for example after a statement that returns no rows, so
            // ?? turns that into an empty loop.
            foreach (object row in (object[])dataOut ?? new object[0]) Console.WriteLine("  " + row);
        }

        Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
        client.Dispose();
    }
}
