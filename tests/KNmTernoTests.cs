/*
 * Drives KNmTerno end to end against the in-process Server host over net.tcp, checking both the
 * server's answers and how KNmTerno converts values and faults on the way. One host on port 8611
 * serves every test through the class fixture, while the restart test opens its own on 8612 so
 * closing it leaves the shared host up. Provider tables are static on Server, so rows written by
 * one test stay visible to the others.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmTernoBD;
using Xunit;

/// <summary>
/// xUnit creates this once for KNmTernoTests and disposes it after the last test, so the host is
/// open before any test runs.
/// </summary>
public class ServerFixture : IDisposable {
  public ServiceHost Host = KNmTernoServer.Server.Open(8611);

  public void Dispose() {
    Host.Close();
  }
}

// Each test goes through KNmTerno as the Delphi client does: Set_Appserver, ProgramLogin, then the call.
public class KNmTernoTests : IClassFixture<ServerFixture> {

  /// <summary>
  /// Only sets the address and does not log in, so any operation that goes through the server's
  /// login check faults on this session.
  /// </summary>
  static KNmTerno Connect(int port = 8611) {
    KNmTerno server = new KNmTerno();
    server.Set_Appserver("localhost:" + port, "KNmTerno");
    return server;
  }

  /// <summary>
  /// The server accepts any non-empty string as the first element, so "ana" gives 0 there.
  /// </summary>
  static KNmTerno Login(int port = 8611) {
    KNmTerno server = Connect(port);
    object data_out;
    string txtError;
    Assert.Equal(0, server.ProgramLogin(new object[] { "ana" }, out data_out, out txtError));
    return server;
  }

  [Fact]
  public void ConnectsAndGivesTheServersDate() {
    // BuscarFechaServidor skips the login check, so it answers right after Connect; the one-minute
    // window allows for the clock reads on either side.
    Assert.InRange(Connect().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
  }

  [Fact]
  public void LogsInOrAnswersTheServersRefusal() {
    object data_out;
    string txtError;
    Assert.Equal(0, Connect().ProgramLogin(new object[] { "ana", 7 }, out data_out, out txtError));
    Assert.Equal(new object[] { "ana", 7 }, data_out);

    Assert.Equal(1, Connect().ProgramLogin(new object[] { "" }, out data_out, out txtError));
    Assert.Equal("no user given", txtError);
  }

  [Fact]
  public void ServerFaultsReachTheCallerAsCOMException() {
    // The FaultException thrown by the server's login check is expected to arrive as a
    // COMException carrying the same message.
    Assert.Equal("session not logged in", Assert.Throws<COMException>(() => Connect().ActualizarSalidas("NM001")).Message);

    int recsOut;
    object parameters = "", ownerData = null;
    COMException ex = Assert.Throws<COMException>(() => Login().AS_GetRecords("Nadie", -1, out recsOut, 0, "", ref parameters, ref ownerData));
    Assert.Contains("unknown provider Nadie", ex.Message);
  }

  [Fact]
  public void ReadsThroughAProvider() {
    KNmTerno server = Login();
    int errorCount, recsOut;
    object ownerData = null, parameters = DBNull.Value;
    server.AS_ApplyUpdates("Cargos", new object[] { new object[] { 1, "Jefe" }, new object[] { 2, "Auxiliar" } }, 0, out errorCount, ref ownerData);

    // Providers are shared across sessions and tests, so other names may be listed too, and only
    // inclusion is checked.
    Assert.Contains("Cargos", ((string)server.AS_GetProviderNames()).Split(','));
    Assert.Equal(new object[] { "Cargos" }, server.AS_GetParams("Cargos", ref ownerData));
    // Count 1 takes just the first of the two rows appended above; -1 would take them all.
    Assert.Equal(new object[] { new object[] { 1, "Jefe" } }, server.AS_GetRecords("Cargos", 1, out recsOut, 0, null, ref parameters, ref ownerData));
    Assert.Equal(1, recsOut);
    Assert.Equal("", parameters);
    Assert.Equal(new object[] { 2, "Auxiliar" }, server.AS_RowRequest("Cargos", new object[] { 2, "Auxiliar" }, 0, ref ownerData));
    // The server echoes Data, so DBNull.Value is expected to reach it as a one-element array
    // holding an empty string.
    Assert.Equal(new object[] { "" }, server.AS_DataRequest("Cargos", DBNull.Value));
  }

  [Fact]
  public void WritesThroughAProvider() {
    KNmTerno server = Login();
    int errorCount;
    object ownerData = null, parameters = null;
    // The server returns null here, and KNmTerno is expected to hand it back as DBNull.Value.
    Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Empleados", new object[] { new object[] { "ana" } }, 0, out errorCount, ref ownerData));
    Assert.Equal(0, errorCount);

    server.AS_Execute("Empleados", "DELETE", ref parameters, ref ownerData);
    Assert.Equal("DELETE", ownerData);
  }

  [Fact]
  public void GenericSendsDBNullAsAnEmptyString() {
    object data_out;
    // Generic returns the array's length, so 1 shows that DBNull.Value arrived as a single
    // element.
    Assert.Equal(1, Login().Generic(DBNull.Value, out data_out));
    Assert.Equal(new object[] { "" }, data_out);
  }

  [Fact]
  public void ActualizarSalidasAndAsignaEmpresaReachTheSession() {
    KNmTerno server = Login();
    server.ActualizarSalidas("NM001");
    server.AsignaEmpresa(new object[] { "01" });
  }

  [Fact]
  public void BuscarPathProgramaArregloGivesAPathForEachProgram() {
    object data_out;
    Login().BuscarPathProgramaArreglo(new object[] { "KNm", "KBs" }, "/p", "A", "ana", out data_out);
    Assert.Equal(new object[] { "KNm.exe /p", "KBs.exe /p" }, data_out);
  }

  [Fact]
  public void GenerarRMTAnswersTheServersCount() {
    Assert.Equal(2, Login().GenerarRMT(new object[] { "a", "b" }));
  }

  [Fact]
  public void EjecutarSQLAnswersDataOrTheServersError() {
    KNmTerno server = Login();
    object data_out;
    string error;
    Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out data_out, out error));
    Assert.Equal(new object[] { "SELECT 1" }, data_out);

    Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out data_out, out error));
    Assert.Equal("no statement given", error);
  }

  [Fact]
  public void DisposeClosesTheChannel() {
    KNmTerno server = Connect();
    server.Dispose();
    Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);
  }

  [Fact]
  public void AfterAServerRestartCallsWithRetryLogInAgainAndOthersAskToLogIn() {
    ServiceHost host = KNmTernoServer.Server.Open(8612);
    // late never calls ProgramLogin, but its BuscarFechaServidor call below opens a session before
    // the restart.
    KNmTerno reader = Login(8612), writer = Login(8612), other = Login(8612), late = Connect(8612);
    late.BuscarFechaServidor();
    int errorCount, recsOut;
    object ownerData = null, parameters = "", data_out;
    string error;
    reader.AS_ApplyUpdates("Sucursales", new object[] { new object[] { "Norte" } }, 0, out errorCount, ref ownerData);
    // Reopening on the same port drops every session, while the static provider table keeps the
    // "Sucursales" row.
    host.Close();
    host = KNmTernoServer.Server.Open(8612);
    try {
      Assert.Equal(new object[] { new object[] { "Norte" } }, reader.AS_GetRecords("Sucursales", -1, out recsOut, 0, "", ref parameters, ref ownerData));
      Assert.Equal(0, writer.EjecutarSQL(new object[] { "SELECT 1" }, out data_out, out error));
      // Generic is expected not to log in again, so the fault from the new, unlogged session
      // arrives as a COMException with this message rather than the server's own text.
      Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => other.Generic(new object[] { "a" }, out data_out)).Message);
      // The fresh server would accept "ana" and return 0, so the expected 1 comes from the
      // KNmTerno side for a session opened before the restart.
      Assert.Equal(1, late.ProgramLogin(new object[] { "ana" }, out data_out, out error));
    }
    finally {
      host.Close();
    }
  }
}
