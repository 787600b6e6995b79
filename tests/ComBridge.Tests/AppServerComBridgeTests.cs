using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using ComBridge;
using Midas;
using Xunit;

// Drives AppServerComBridge as the Delphi client does, against the stand-in application server hosted here.
public class AppServerComBridgeTests : IDisposable
{
    private readonly int port;
    private readonly ServiceHost host;
    private readonly AppServerComBridge bridge = new AppServerComBridge();

    public AppServerComBridgeTests()
    {
        // Binding to port 0 lets the OS pick a free port, and stopping the listener releases it so
        // the service host can listen there.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = AppServerService.Start(port);
    }

    public void Dispose()
    {
        host.Abort();
    }

    private int Login(string user, out object dataOut, out string error)
    {
        bridge.Set_Appserver("localhost:" + port, "KNmGruTrWCF");
        return bridge.ProgramLogin(new object[] { user }, out dataOut, out error);
    }

    private IAppServer LoggedIn()
    {
        object dataOut;
        string error;
        Assert.Equal(0, Login("ADMIN", out dataOut, out error));
        return bridge;
    }

    [Fact]
    public void ConnectsAndLogsIn()
    {
        object dataOut;
        string error;
        Assert.Equal(0, Login("ADMIN", out dataOut, out error));
        Assert.Equal(new object[] { "ADMIN" }, dataOut);

        Assert.Equal(1, Login("", out dataOut, out error));
        Assert.Equal("Usuario requerido", error);

        // The first call over a session whose server restarted times out: that login is no success.
        host.Abort();
        using (AppServerService.Start(port))
            Assert.NotEqual(0, bridge.ProgramLogin(new object[] { "ADMIN" }, out dataOut, out error));
    }

    [Fact]
    public void WritesAndReadsData()
    {
        IAppServer midas = LoggedIn();
        int errorCount, recsOut;
        object ownerData = null, parameters = DBNull.Value;

        Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("dspWrite", new byte[] { 7, 8 }, -1, out errorCount, ref ownerData));
        Assert.Equal(0, errorCount);
        Assert.Equal(new byte[] { 7, 8 }, midas.AS_GetRecords("dspWrite", -1, out recsOut, 0, null, ref parameters, ref ownerData));
        Assert.Equal(1, recsOut);
        // Params went in as DBNull.Value and comes back as an empty string.
        Assert.Equal("", parameters);
    }

    [Fact]
    public void AnswersTheOtherProviderCalls()
    {
        IAppServer midas = LoggedIn();
        int errorCount;
        object ownerData = null, parameters = null;
        midas.AS_ApplyUpdates("dspNames", new byte[] { 1 }, -1, out errorCount, ref ownerData);

        // The provider store is static and shared by all sessions, so names written by other tests
        // may also be listed; only membership is checked.
        Assert.Contains("dspNames", ((string)midas.AS_GetProviderNames()).Split(','));
        Assert.Equal("a,b", midas.AS_DataRequest("dspNames", new object[] { "a", "b" }));
        // DBNull reaches the server as a one-element array holding an empty string, as the Generic
        // check shows, so the join gives an empty string.
        Assert.Equal("", midas.AS_DataRequest("dspNames", DBNull.Value));
        Assert.Equal("dspNames", midas.AS_GetParams("dspNames", ref ownerData));
        Assert.Equal(5, midas.AS_RowRequest("dspNames", 5, 0, ref ownerData));
        midas.AS_Execute("dspNames", "DELETE FROM EMPLEADOS", ref parameters, ref ownerData);
        Assert.Equal("DELETE FROM EMPLEADOS", ownerData);
    }

    [Fact]
    public void AnswersTheKactusCalls()
    {
        LoggedIn();
        object dataOut;
        string error;

        // Generic echoes its input and returns its length: DBNull.Value arrives as { "" }, so the
        // count is 1.
        Assert.Equal(1, bridge.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
        Assert.Equal(0, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "SELECT 1" }, dataOut);
        Assert.Equal("", error);
        bridge.BuscarPathProgramaArreglo(new object[] { "KNmEmple" }, "P", "T", "U", out dataOut);
        Assert.Equal(new object[] { "KNmEmple", "P", "T", "U" }, dataOut);
        Assert.Equal(2, bridge.GenerarRMT(new object[] { 1, 2 }));
        bridge.AsignaEmpresa(new object[] { 1 });
        bridge.ActualizarSalidas("KNmEmple");
        // Server and test run on one machine, so the server's clock should fall within a minute of
        // the local one.
        Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ServerFaultReachesTheCallerAsCOMException()
    {
        IAppServer midas = LoggedIn();
        int recsOut;
        object ownerData = null, parameters = DBNull.Value;

        COMException error = Assert.Throws<COMException>(() =>
            midas.AS_GetRecords("dspNone", -1, out recsOut, 0, "", ref parameters, ref ownerData));
        // The FaultException text thrown for an unknown provider becomes the COMException message
        // unchanged.
        Assert.Equal("Proveedor desconocido: dspNone", error.Message);
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        LoggedIn();
        bridge.Dispose();

        Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
    }
}
