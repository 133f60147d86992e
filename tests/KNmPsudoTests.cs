/*
 * Runs the KNmPsudo client against an in-process stub host of the app server over net.tcp and
 * checks each call's results, out and ref values, and errors. xUnit builds a new instance for
 * every test, so the field initializer opens a fresh host on the fixed port and Dispose closes it
 * before the next test needs that port. Connect only points a client at the host, while LoggedIn
 * also logs in, which the stub requires before any call but ProgramLogin. Printed captures Console
 * output, where the stub service, running in the same process, traces each call as it arrives.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmPsudoBD;
using Midas;
using Xunit;

public class KNmPsudoTests : IDisposable
{
    const int Port = 18523;
    ServiceHost host = Server.Program.Start(Port);

    public void Dispose()
    {
        // Closing the host frees the port for the host that the next test's instance opens.
        host.Close();
    }

    /// <summary>
    /// Leaves the session without a login, for tests that need a client in that state.
    /// </summary>
    static KNmPsudo Connect()
    {
        var server = new KNmPsudo();
        server.Set_Appserver("net.tcp://127.0.0.1:" + Port + "/", "KNmPsudoWCF");
        return server;
    }

    static KNmPsudo LoggedIn()
    {
        var server = Connect();
        Object dataOut;
        String error;
        // Asserting here makes a failed login fail the test at once instead of at a later call.
        Assert.Equal(0, server.ProgramLogin(new Object[] { "ana", "clave" }, out dataOut, out error));
        return server;
    }

    /// <summary>
    /// Console.Out is restored in finally, so a call that throws does not leave output redirected
    /// for later tests.
    /// </summary>
    static String Printed(Action call)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { call(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void ProgramLogin_LogsInAUserAndRefusesAnEmptyOne()
    {
        IKNmPsudo server = Connect();
        Object dataOut;
        String error;

        Assert.Equal(0, server.ProgramLogin(new Object[] { "ana", "clave" }, out dataOut, out error));
        Assert.Equal(new Object[] { "ana" }, dataOut);

        // The second login on the same session fails with code 1 because the user name is empty.
        Assert.Equal(1, server.ProgramLogin(new Object[] { "", "clave" }, out dataOut, out error));
        Assert.Equal("The user is missing", error);
    }

    [Fact]
    public void BuscarFechaServidor_ReturnsTheServerDate()
    {
        IKNmPsudo server = LoggedIn();

        // The stub returns its own DateTime.Now in the same process, so a minute either side is
        // enough.
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void Generic_ReturnsTheResultAndSendsDBNullAsOneEmptyString()
    {
        IKNmPsudo server = LoggedIn();
        Object dataOut;

        Assert.Equal(2, server.Generic(new Object[] { "a", 7 }, out dataOut));
        Assert.Equal(new Object[] { "a", 7 }, dataOut);

        // A DBNull argument reaches the service as one empty string, so the stub echoes {""} and
        // returns length 1.
        Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new Object[] { "" }, dataOut);
    }

    [Fact]
    public void EjecutarSQL_ReturnsResultRowsAndErrorText()
    {
        IKNmPsudo server = LoggedIn();
        Object dataOut;
        String error;

        Assert.Equal(2, server.EjecutarSQL(new Object[] { "SELECT 1", "x" }, out dataOut, out error));
        Assert.Equal(new Object[] { "SELECT 1", "x" }, dataOut);
        Assert.Equal("", error);
    }

    [Fact]
    public void ActualizarSalidasAndAsignaEmpresa_ReachTheServer()
    {
        IKNmPsudo server = LoggedIn();

        // Both calls return nothing, so the trace the stub prints is the only evidence that they
        // arrived.
        String printed = Printed(() =>
        {
            server.ActualizarSalidas("PRG01");
            server.AsignaEmpresa(new Object[] { "EMP9" });
        });

        Assert.Contains("ActualizarSalidas(PRG01)", printed);
        Assert.Contains("AsignaEmpresa({EMP9})", printed);
    }

    [Fact]
    public void BuscarPathProgramaArregloAndGenerarRMT_ReturnTheirResults()
    {
        IKNmPsudo server = LoggedIn();
        Object dataOut;

        server.BuscarPathProgramaArreglo(new Object[] { "PRG01", "PRG02" }, "p", "A", "ana", out dataOut);
        Assert.Equal(new Object[] { "PRG01", "PRG02" }, dataOut);

        Assert.Equal(3, server.GenerarRMT(new Object[] { 1, 2, 3 }));
    }

    [Fact]
    public void AS_GetRecords_WrapsASingleParamAndClearsParamsOnReturn()
    {
        IAppServer server = LoggedIn();
        Int32 recsOut = 0;
        Object parameters = "x", ownerData = null, records = null;

        // The stub prints the null CommandText as nothing and the single "x" as {x}, then builds
        // "P:(x)" and sets RecsOut to the one-element array's length.
        String printed = Printed(() => records = server.AS_GetRecords("P", -1, out recsOut, 0, null, ref parameters, ref ownerData));

        Assert.Contains("AS_GetRecords(P, -1, 0, , {x}, null)", printed);
        Assert.Equal("P:(x)", records);
        Assert.Equal(1, recsOut);
        // The stub never assigns Params in AS_GetRecords, so the empty string here comes from the
        // client side.
        Assert.Equal("", parameters);
    }

    [Fact]
    public void ProviderRequests_ReturnTheirResults()
    {
        IAppServer server = LoggedIn();
        Object ownerData = "owner";

        Assert.Equal("P1", server.AS_GetParams("P1", ref ownerData));
        Assert.Equal("row", server.AS_RowRequest("P2", "row", 1, ref ownerData));
        Assert.Equal("a,b", server.AS_DataRequest("P3", new Object[] { "a", "b" }));
        Assert.Equal("", server.AS_DataRequest("P3", DBNull.Value));
        // Provider names are kept in order of first use within the session; P3 is used twice but
        // listed once.
        Assert.Equal("P1,P2,P3", server.AS_GetProviderNames());
    }

    [Fact]
    public void AS_ApplyUpdates_SendsTheDeltaAndReturnsNullAsDBNull()
    {
        IAppServer server = LoggedIn();
        Int32 errorCount;
        Object ownerData = null, result = null;

        String printed = Printed(() => result = server.AS_ApplyUpdates("P", new Byte[] { 1, 2 }, 0, out errorCount, ref ownerData));

        // The stub shows byte arrays with BitConverter.ToString, so { 1, 2 } prints as 01-02.
        Assert.Contains("AS_ApplyUpdates(P, 01-02,", printed);
        // The stub returns null, which reaches the caller as DBNull.Value.
        Assert.Equal(DBNull.Value, result);
    }

    [Fact]
    public void AS_Execute_ReturnsTheParams()
    {
        IAppServer server = LoggedIn();
        Object parameters = "x", ownerData = null;

        server.AS_Execute("P", "UPDATE T", ref parameters, ref ownerData);

        // The stub replaces Params with CommandText, and that value comes back through the ref
        // argument.
        Assert.Equal("UPDATE T", parameters);
    }

    [Fact]
    public void Dispose_ReleasesTheChannel()
    {
        var server = LoggedIn();

        server.Dispose();

        // Once the channel is released, any further call fails with a COMException.
        Assert.Throws<COMException>(() => server.BuscarFechaServidor());
    }

    [Fact]
    public void CallBeforeLogin_ThrowsTheServerFault()
    {
        IKNmPsudo server = Connect();

        // The stub's fault for a call without a login reaches the caller as a COMException that
        // keeps its message.
        var ex = Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        Assert.Contains("no login", ex.Message);
    }

    // Under Mono the first call on a channel whose server went away times out.
    [Fact]
    public void LostConnection_ReconnectsOnlyWhereTheCallIsRetried()
    {
        // Six clients each hold a logged-in session before the host restarts.
        IAppServer records = LoggedIn(), execute = LoggedIn(), updates = LoggedIn();
        IKNmPsudo sql = LoggedIn(), generic = LoggedIn(), login = LoggedIn();
        host.Close();
        // The new host on the same port has no sessions, so no client is logged in on it.
        host = Server.Program.Start(Port);
        Int32 recsOut;
        Object parameters = "x", ownerData = null, dataOut;
        String error;

        // Only AS_GetRecords gets a result from the new host, with the same output a fresh session
        // would give.
        Assert.Equal("P:cmd(x)", records.AS_GetRecords("P", -1, out recsOut, 0, "cmd", ref parameters, ref ownerData));
        // AS_Execute also fails, but its message is not checked.
        Assert.Throws<COMException>(() => execute.AS_Execute("P", "cmd", ref parameters, ref ownerData));
        Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => generic.Generic(DBNull.Value, out dataOut)).Message);
        Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => sql.EjecutarSQL(new Object[] { "SELECT 1" }, out dataOut, out error)).Message);
        Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => updates.AS_ApplyUpdates("P", new Byte[] { 1 }, 0, out recsOut, ref ownerData)).Message);
        // A login after the restart reports failure through code 1 and error text instead of
        // throwing.
        Assert.Equal(1, login.ProgramLogin(new Object[] { "ana" }, out dataOut, out error));
        Assert.NotEmpty(error);
    }
}
