// Does the Delphi client's part: creates KNmTerno, connects, logs in and works through a provider.
// Use: Example.exe host:port service user [field ...]
using System;
using System.Linq;
using KNmTernoBD;

public class Example {

  public static int Main(string[] args) {
    KNmTerno server = new KNmTerno();
    server.Set_Appserver(args[0], args[1]);

    object data_out;
    string txtError;
    // ProgramLogin answers 1 when the server refuses the user or cannot be reached; txtError then
    // holds the reason.
    if (server.ProgramLogin(new object[] { args[2] }, out data_out, out txtError) == 1) {
      Console.WriteLine(txtError);
      return 1;
    }
    Console.WriteLine(server.BuscarFechaServidor());

    int errorCount, recsOut;
    object ownerData = null;
    object parameters = DBNull.Value;
    // The fields after the third argument go as one row, and Count -1 below reads every record.
    server.AS_ApplyUpdates("Empleados", new object[] { args.Skip(3).ToArray<object>() }, 0, out errorCount, ref ownerData);
    foreach (object[] row in (object[])server.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData))
      Console.WriteLine(string.Join(" ", row));

    server.Dispose();
    return 0;
  }
}
