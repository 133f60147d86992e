// Does the COM host's part: Example.exe BASEADDRESS SERVICENAME USER PASSWORD
using System;
using KNmPsudoBD;

class Program
{
    static int Main(string[] args)
    {
        using (var server = new KNmPsudo())
        {
            // args[0] is the base address and args[1] the service name; with too few arguments the
            // indexing throws IndexOutOfRangeException.
            server.Set_Appserver(args[0], args[1]);

            Object dataOut;
            String error;
            // Login comes first because the service refuses other calls in a session without one;
            // a non-zero code ends the program with that code as its exit status.
            Int32 login = server.ProgramLogin(new Object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            if (login != 0)
                return login;

            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());

            Int32 generic = server.Generic(new Object[] { "a", "b" }, out dataOut);
            // The cast assumes dataOut comes back as an Object[]; any other type throws
            // InvalidCastException here.
            Console.WriteLine("Generic: " + generic + " {" + String.Join(",", (Object[])dataOut) + "}");

            Int32 recsOut;
            Object param = "2026", ownerData = null;
            Object records = server.AS_GetRecords("Empleados", -1, out recsOut, 0, "SELECT * FROM EMPLEADOS", ref param, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + records + " RecsOut=" + recsOut);

            Int32 sql = server.EjecutarSQL(new Object[] { "SELECT 1" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + sql + " {" + String.Join(",", (Object[])dataOut) + "} " + error);
        }
        return 0;
    }
}
