// Does what the Delphi client does with the bridge: connects, logs in, writes and reads a packet,
// and makes a few Kactus calls.
using System;
using ComBridge;
using Midas;

public static class Client
{
    public static int Main(string[] args)
    {
        AppServerComBridge bridge = new AppServerComBridge();
        IAppServerComBridge kactus = bridge;
        IAppServer midas = bridge;
        object dataOut;
        string error;

        kactus.Set_Appserver(args.Length > 0 ? args[0] : "localhost:8523", "KNmGruTrWCF");
        if (kactus.ProgramLogin(new object[] { args.Length > 1 ? args[1] : "ADMIN" }, out dataOut, out error) != 0)
        {
            Console.WriteLine("ProgramLogin refused: " + error);
            return 1;
        }
        Console.WriteLine("ProgramLogin: " + ((object[])dataOut)[0]);

        int errorCount, recsOut;
        object ownerData = null, parameters = DBNull.Value;
        object result = midas.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2, 3, 4 }, -1, out errorCount, ref ownerData);
        Console.WriteLine("AS_ApplyUpdates: " + errorCount + " errors, returned " + (result is DBNull ? "DBNull" : result));
        byte[] records = (byte[])midas.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, null, ref parameters, ref ownerData);
        Console.WriteLine("AS_GetRecords: " + recsOut + " packet, " + BitConverter.ToString(records));
        Console.WriteLine("AS_GetProviderNames: " + midas.AS_GetProviderNames());

        int sqlResult = kactus.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out dataOut, out error);
        Console.WriteLine("EjecutarSQL: " + sqlResult + ", " + ((object[])dataOut)[0]);
        Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
        // After Dispose, calls through the bridge fail, so this comes last.
        bridge.Dispose();
        return 0;
    }
}
