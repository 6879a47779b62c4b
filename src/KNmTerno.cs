/*
 * Exposes a remote service to COM clients by forwarding each call to a WCF channel held in com,
 * which Set_Appserver must create before any other call. ProgramLogin saves its input so that
 * InicializaServer can rebuild the channel from the saved endpoint values and replay the login.
 * Several methods do this after a communication failure or timeout and then retry the call once.
 * Service faults and other exceptions reach the caller as COMException. Dispose closes the
 * channel, or aborts it when it is faulted.
 */
using System;

namespace KNmTernoBD {

[System.Runtime.InteropServices.ProgId("KNmTernoBD.KNmTerno")]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
[System.Runtime.InteropServices.Guid("80598444-ECFA-4A5C-8B64-D7C8B5FC1DF1")]
[System.Runtime.InteropServices.ComVisible(true)]
 public class KNmTerno : IKNmTerno, Midas.IAppServer, System.IDisposable {

   /// <summary>
   /// Channel proxy for the service contract. It is null until Set_Appserver runs and is replaced
   /// each time that method runs, including inside InicializaServer. While it is null, calls fail
   /// with a NullReferenceException, which the general catch blocks turn into a COMException.
   /// </summary>
   private KNmTernoBD.ServiceReference.IKNmTernoWCF com;

   /// <summary>
   /// Text sent to the COM caller, after the exception type name, when a communication failure or
   /// timeout is reported without a retry.
   /// </summary>
   private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
   /// <summary>
   /// Last login payload given to ProgramLogin. InicializaServer sends it again when reconnecting.
   /// </summary>
   private object g_data_in;
   /// <summary>
   /// Outputs of the replayed login. g_txtError becomes the COMException text when that login
   /// returns 1.
   /// </summary>
   private object g_data_out;
   private string g_txtError;

   /// <summary>
   /// Endpoint values saved by Set_Appserver so that InicializaServer can build the same channel
   /// again.
   /// </summary>
   private string g_valueA = null;
   private string g_valueB = null;

   public KNmTerno() {
   }

   /// <summary>
   /// Rebuilds the channel and then logs in again with the saved payload. The order matters because
   /// the login must travel over the new channel. ProgramLogin returns 1 both when the service
   /// reports 1 and when the login itself hits a communication failure or timeout, so either case
   /// ends the reconnect with a COMException carrying the error text.
   /// </summary>
   private void InicializaServer() {

     Set_Appserver(g_valueA, g_valueB);

     // Any result other than 1 counts as a successful reconnect.
     if (ProgramLogin(g_data_in, out g_data_out, out g_txtError) == 1) {
       throw new System.Runtime.InteropServices.COMException(g_txtError);
     }
   }

   /// <summary>
   /// A null result becomes DBNull.Value for the COM caller. A communication failure or timeout
   /// triggers one reconnect and one retry.
   /// </summary>
   public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
     try {
       Object vpResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

       if (vpResult == null) {
         return DBNull.Value;
       }
       return vpResult;
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       // The retry runs outside the try. If it also fails, its exception reaches the caller as
       // thrown, not as a COMException.
       InicializaServer();

       Object vpResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

       if (vpResult == null) {
         return DBNull.Value;
       }
       return vpResult;
     }
     catch (System.TimeoutException ex) {
       InicializaServer();

       Object vpResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

       if (vpResult == null) {
         return DBNull.Value;
       }
       return vpResult;
     }
     catch (System.Exception ex) {
       // The type name and message are joined with no separator, for example the full name of
       // InvalidCastException followed directly by its message.
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
   }

   /// <summary>
   /// Normalizes the COM arguments for the contract, which expects a ref object[]. A null
   /// CommandText becomes "", a DBNull Params becomes "", and any non-array value is wrapped. For
   /// example, a DBNull Params ends up as the one-element array [""].
   /// </summary>
   public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText,
       ref object Params, ref object OwnerData) {

     if (CommandText == null)
       CommandText = "";

     if (Params is System.DBNull)
       Params = "";

     object[] vaParams;

     // An array is passed through as the same instance.
     if (Params is object[]) {
       vaParams = (object[])Params;
     }
     else {
       vaParams = new object[1];
       vaParams[0] = Params;
     }

     try {
       object vResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vaParams, ref OwnerData);

       // Params is overwritten with "" after the call, so whatever the service writes into
       // vaParams does not reach the caller.
       Params = "";
       return vResult;
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       // Reconnects and retries once with the same normalized arguments. A failure here is not
       // wrapped.
       InicializaServer();

       object vResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vaParams, ref OwnerData);

       Params = "";
       return vResult;
     }
     catch (System.TimeoutException ex) {
       InicializaServer();
       object vResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vaParams, ref OwnerData);

       Params = "";
       return vResult;
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
   }

   /// <summary>
   /// DBNull becomes [""]. Any other value is cast to object[] before the try, so a non-array Data
   /// escapes to the caller as an unwrapped InvalidCastException. Only a communication failure
   /// reconnects and retries; a timeout is reported at once.
   /// </summary>
   public object AS_DataRequest(string ProviderName, object Data) {
     object[] vaData;

     if (!(Data is DBNull))
       vaData = (object[])Data;
     else {
       vaData = new object[1];
       vaData[0] = "";
     }

     try {
       return com.AS_DataRequest(ProviderName, vaData);
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       InicializaServer();
       return com.AS_DataRequest(ProviderName, vaData);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
   }

   /// <summary>
   /// Follows the AS_DataRequest pattern without argument handling: one reconnect and retry on a
   /// communication failure, and a COMException on a timeout.
   /// </summary>
   public object AS_GetProviderNames() {
     try {
       return com.AS_GetProviderNames();
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       InicializaServer();
       return com.AS_GetProviderNames();
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
   }

   /// <summary>
   /// Same reconnect-once pattern; OwnerData is passed by reference to the service.
   /// </summary>
   public object AS_GetParams(string ProviderName, ref object OwnerData) {
     try {
       return com.AS_GetParams(ProviderName, ref OwnerData);
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       InicializaServer();
       return com.AS_GetParams(ProviderName, ref OwnerData);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
   }

   /// <summary>
   /// Same reconnect-once pattern; Row is forwarded unchanged.
   /// </summary>
   public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
     try {
       return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       InicializaServer();
       return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
   }

   /// <summary>
   /// Never reconnects. A communication failure, like a fault, is reported with only its message.
   /// </summary>
   public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
     try {
       com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
   }

   /// <summary>
   /// The payload is stored before the cast, so the reconnect path keeps it even if the cast fails.
   /// Unlike the other methods, a communication failure or timeout does not throw. Instead it
   /// returns 1, with p_data_out set to a boxed 0 and p_txtError set to the error text, and
   /// InicializaServer turns that into a COMException. A non-array payload fails the cast inside
   /// the try and is reported by message only.
   /// </summary>
   public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) {
     try {
       g_data_in = p_data_in;

       object[] vaData_in = (object[])p_data_in;
       object[] vaData_out;
       int viResult = com.ProgramLogin(vaData_in, out vaData_out, out p_txtError);

       p_data_out = vaData_out;

       return viResult;
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       p_data_out = 0;
       p_txtError = ex.Message;
       return 1;
     }
     catch (System.TimeoutException ex) {
       p_data_out = 0;
       p_txtError = ex.Message;
       return 1;
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
   }

   /// <summary>
   /// A DBNull input becomes [""]. Anything else is cast outside the try, so a non-array pDataIN
   /// escapes as InvalidCastException. There is no reconnect: communication failures and timeouts
   /// both give the type name plus Message.
   /// </summary>
   public int Generic(object pDataIN, out object pDataOUT) {
     object[] vaData_in;

     if (pDataIN is DBNull) {
       vaData_in = new object[1];
       vaData_in[0] = "";
     }
     else
       vaData_in = (object[])pDataIN;

     try {
       object[] vaData_out;
       int viResult = com.Generic(vaData_in, out vaData_out);

       pDataOUT = vaData_out;

       return viResult;
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
   }

   /// <summary>
   /// This method and those after it, except EjecutarSQL, never reconnect. They put two spaces
   /// between the type name and the text.
   /// </summary>
   public DateTime BuscarFechaServidor() {
     try {
       return com.BuscarFechaServidor();
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
     }
   }

   public void ActualizarSalidas(string pStCodProg) {
     try {
       com.ActualizarSalidas(pStCodProg);
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
     }
   }

   /// <summary>
   /// The cast sits inside the try, so a non-array pArrPrograma is reported as a COMException
   /// naming InvalidCastException.
   /// </summary>
   public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
     try {
       object[] vaPrograma = (object[])pArrPrograma;

       object[] vaData_out;

       com.BuscarPathProgramaArreglo(vaPrograma, pStParams, pStTipUsua, pStCodUsua, out vaData_out);
       pDataOUT = vaData_out;
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
     }
   }

   /// <summary>
   /// The service's integer result is returned unchanged. As above, a failed cast is reported as a
   /// COMException.
   /// </summary>
   public int GenerarRMT(object pDataIN) {
     try {
       object[] vaData_in = (object[])pDataIN;

       return com.GenerarRMT(vaData_in);
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
     }
   }

   public void AsignaEmpresa(object pDataIN) {
     try {
       object[] vaData_in = (object[])pDataIN;

       com.AsignaEmpresa(vaData_in);
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.TimeoutException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
     }
   }

   /// <summary>
   /// Reconnects and retries once on a communication failure or timeout. Each retry casts pDataIN
   /// again, and a failure during the retry is not wrapped.
   /// </summary>
   public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
     try {
       object[] vaData_in = (object[])pDataIN;

       object[] vaData_out;
       int viResult = com.EjecutarSQL(vaData_in, out vaData_out, out pStError);
       pDataOUT = vaData_out;
       return viResult;
     }
     catch (System.ServiceModel.FaultException ex) {
       throw new System.Runtime.InteropServices.COMException(ex.Message);
     }
     catch (System.ServiceModel.CommunicationException ex) {
       InicializaServer();

       object[] vaData_in = (object[])pDataIN;

       object[] vaData_out;
       int viResult = com.EjecutarSQL(vaData_in, out vaData_out, out pStError);
       pDataOUT = vaData_out;
       return viResult;
     }
     catch (System.TimeoutException ex) {
       InicializaServer();
       object[] vaData_in = (object[])pDataIN;

       object[] vaData_out;
       int viResult = com.EjecutarSQL(vaData_in, out vaData_out, out pStError);
       pDataOUT = vaData_out;
       return viResult;
     }
     catch (System.Exception ex) {
       throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
     }
   }

   /// <summary>
   /// Saves both values first so that InicializaServer can reuse them. It then replaces com with
   /// the channel built by KactusDiscovery.ServiceWrapper from the same two values.
   /// </summary>
   public void Set_Appserver(string valueA, string valueB) {
     g_valueA = valueA;
     g_valueB = valueB;

     com = new KactusDiscovery.ServiceWrapper<KNmTernoBD.ServiceReference.IKNmTernoWCF>(valueA, valueB).Channel;
   }

   void OnChannelFaulted(object sender, EventArgs e) { }

   /// <summary>
   /// A faulted channel is aborted because Close on a faulted WCF channel throws; a healthy channel
   /// is closed. Nothing happens when Set_Appserver never ran.
   /// </summary>
   public void Dispose() {
     if (com != null) {
       if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted) {
         ((System.ServiceModel.IClientChannel)com).Abort();
       } else {
         ((System.ServiceModel.IClientChannel)com).Close();
       }
     }
   }
 }
}
