// Stand-in for the Kactus application server: serves the library's own IKNmTernoWCF contract
// over net.tcp, with providers kept as in-memory tables shared by all sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using KNmTernoBD.ServiceReference;

namespace KNmTernoServer {

 [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
 public class Server : IKNmTernoWCF {

   private static Dictionary<string, List<object>> providers = new Dictionary<string, List<object>>();
   private bool loggedIn;

   public static void Main(string[] args) {
     ServiceHost host = Open(args.Length > 0 ? int.Parse(args[0]) : 8523);
     Console.WriteLine("Serving " + host.Description.Endpoints[0].Address + ", Enter stops");
     Console.ReadLine();
     host.Close();
   }

   public static ServiceHost Open(int port) {
     ServiceHost host = new ServiceHost(typeof(Server));
     ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmTernoWCF), new NetTcpBinding(SecurityMode.None),
         "net.tcp://localhost:" + port + "/KNmTerno");

     KactusDiscovery.KnownTypesBehavior.Apply(endpoint);
     host.Open();
     return host;
   }

   private void Call(string operation) {
     Console.WriteLine(operation);
     if (!loggedIn)
       throw new FaultException("session not logged in");
   }

   public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
     Call("AS_ApplyUpdates " + ProviderName);
     lock (providers) {
       if (!providers.ContainsKey(ProviderName))
         providers[ProviderName] = new List<object>();
       providers[ProviderName].AddRange((object[])Delta);
     }
     ErrorCount = 0;
     return null;
   }

   public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText,
       ref object[] Params, ref object OwnerData) {
     Call("AS_GetRecords " + ProviderName);
     object[] rows;
     lock (providers) {
       if (!providers.ContainsKey(ProviderName))
         throw new FaultException("unknown provider " + ProviderName);
       rows = providers[ProviderName].Take(Count == -1 ? int.MaxValue : Count).ToArray();
     }
     RecsOut = rows.Length;
     return rows;
   }

   public object AS_DataRequest(string ProviderName, object[] Data) {
     Call("AS_DataRequest " + ProviderName);
     return Data;
   }

   public object AS_GetProviderNames() {
     Call("AS_GetProviderNames");
     lock (providers)
       return string.Join(",", providers.Keys);
   }

   public object AS_GetParams(string ProviderName, ref object OwnerData) {
     Call("AS_GetParams " + ProviderName);
     return new object[] { ProviderName };
   }

   public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
     Call("AS_RowRequest " + ProviderName);
     return Row;
   }

   public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
     Call("AS_Execute " + ProviderName);
     OwnerData = CommandText;
   }

   public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
     Console.WriteLine("ProgramLogin");
     pDataOUT = pDataIN;
     pStError = null;
     loggedIn = pDataIN != null && pDataIN.Length > 0 && !string.IsNullOrEmpty(pDataIN[0] as string);
     if (!loggedIn)
       pStError = "no user given";
     return loggedIn ? 0 : 1;
   }

   public int Generic(object[] pDataIN, out object[] pDataOUT) {
     Call("Generic");
     pDataOUT = pDataIN;
     return pDataIN.Length;
   }

   public DateTime BuscarFechaServidor() {
     Console.WriteLine("BuscarFechaServidor");
     return DateTime.Now;
   }

   public void ActualizarSalidas(string pStCodProg) {
     Call("ActualizarSalidas " + pStCodProg);
   }

   public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
     Call("BuscarPathProgramaArreglo");
     pDataOUT = pArrPrograma.Select(program => (object)(program + ".exe " + pStParams)).ToArray();
   }

   public int GenerarRMT(object[] pDataIN) {
     Call("GenerarRMT");
     return pDataIN.Length;
   }

   public void AsignaEmpresa(object[] pDataIN) {
     Call("AsignaEmpresa " + string.Join(",", pDataIN));
   }

   public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
     Call("EjecutarSQL");
     pDataOUT = null;
     pStError = null;
     if (string.IsNullOrEmpty(pDataIN[0] as string)) {
       pStError = "no statement given";
       return 1;
     }
     pDataOUT = pDataIN;
     return 0;
   }
 }
}
