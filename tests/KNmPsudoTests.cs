using System;
using System.ServiceModel;
using KNmPsudoBD;
using Xunit;

public class KNmPsudoTests : IDisposable
{
    const int Port = 18523;
    ServiceHost host = Server.Program.Start(Port);

    public void Dispose()
    {
        host.Close();
    }

    static KNmPsudo Connect()
    {
        var server = new KNmPsudo();
        server.Set_Appserver("net.tcp://127.0.0.1:" + Port + "/", "KNmPsudoWCF");
        return server;
    }

    [Fact]
    public void ProgramLogin_LogsInAUserAndRefusesAnEmptyOne()
    {
        IKNmPsudo server = Connect();
        Object dataOut;
        String error;

        Assert.Equal(0, server.ProgramLogin(new Object[] { "ana", "clave" }, out dataOut, out error));
        Assert.Equal(new Object[] { "ana" }, dataOut);

        Assert.Equal(1, server.ProgramLogin(new Object[] { "", "clave" }, out dataOut, out error));
        Assert.Equal("The user is missing", error);
    }
}
