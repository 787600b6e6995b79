/*
 * Exposes a remote WCF service to COM clients through a class registered under a ProgID. Each COM
 * method turns variant-style arguments (plain object, DBNull) into the typed arrays the service
 * contract expects. It then forwards the call through the channel held in com and turns WCF
 * exceptions into COMException. Set_Appserver must run first to create that channel. ProgramLogin
 * stores its input, so that on a CommunicationException the IAppServer methods other than
 * AS_Execute can rebuild the channel, log in again with that stored input and retry once. Dispose
 * closes the channel, or aborts it if it has faulted.
 */
namespace ComBridge {
    using System;
    using System.Runtime.InteropServices;
    using Midas;
    using KactusDiscovery;
    using System.ServiceModel;
    using ComBridge.ServiceReference;

    /// <summary>
    /// AutoDual makes COM generate a dual class interface, so clients can bind both late
    /// (IDispatch) and early to the public methods below.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("EFFF9084-1587-4CED-B062-A36B8510D536")]
    [ProgId("KNmGruTrBD.KNmGruTr")]

    public class AppServerComBridge:  IAppServerComBridge, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy for the service. It is null until Set_Appserver runs, and InicializaServer
        /// replaces it on reconnect. A call made while it is null throws NullReferenceException,
        /// which the final catch turns into a COMException.
        /// </summary>
        IAppServerService com = null;
        /// <summary>
        /// Input of the most recent ProgramLogin call, replayed by InicializaServer to log in again
        /// on a new channel.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Error text from the replayed login; InicializaServer uses it as the COMException message
        /// when that login returns nonzero.
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// Session-expired text (inactivity time exceeded, log in again) appended to timeout
        /// errors, and in several methods also to communication errors.
        /// </summary>
        private String Message = @"El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Kept together with g_serviceName so that InicializaServer can rebuild the channel
        /// without the caller supplying the endpoint again.
        /// </summary>
        private String g_serverAddress;
        private String g_serviceName;



        // Métodos de la interfaz DCOM IAppServer  ///

        #region "IAppServer"
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
            out int ErrorCount, ref object OwnerData)

        {
            // Catch order matters here. FaultException derives from CommunicationException, so it
            // must be caught first, or server-reported faults would trigger a reconnect and retry.
            // TimeoutException is not a CommunicationException, so it needs its own handler.
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which reaches the COM caller as a
                // Null variant rather than Empty.
                if (obj == null)
                    return System.DBNull.Value;
                else
                    return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and logs in again, then retries the call once. An exception thrown
                // during this retry is not caught by the sibling handlers and reaches the caller
                // as it is.
                InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return System.DBNull.Value;
                else
                    return obj;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }

        /// <summary>
        /// Params arrives as a plain object, while the contract takes ref object[], so it is
        /// normalised first.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count,
        out int RecsOut, int Options, string CommandText, ref object Params, ref
          object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            // Examples: DBNull becomes "" and is then wrapped as { "" }; the integer 5 becomes { 5
            // }; an object[] is passed through unchanged.
            if (Params is System.DBNull)
                Params = "";
            object[] paramsIn;

            if (Params is System.Object[])
                paramsIn = (object[])Params;
            else
            {
                paramsIn = new object[1];
                paramsIn[0] = Params;
            }
            try
            {
                // Whatever the service writes back into paramsIn is discarded. The caller's Params
                // is reset to "" after every successful call.
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsIn,
                ref OwnerData);
                Params = "";
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsIn,
    ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object[]. The cast happens before the try, so a cast failure
        /// is not turned into a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] newData;
            if(!(Data is System.DBNull))
                newData =(object[])Data;
            else
            {
                // DBNull is replaced by a one-element array holding "", so the service never
                // receives a null array.
                newData = new object[1];
                newData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, newData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, newData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }

        /// <summary>
        /// Same error handling as the other IAppServer methods: faults become COMException, and
        /// communication errors trigger one reconnect-and-retry.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }

        /// <summary>
        /// Row is forwarded unchanged. Any changes the service makes to OwnerData flow back to the
        /// caller through the ref parameter.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row,
            int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row,RequestType,ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }

        /// <summary>
        /// Unlike the other IAppServer methods, a CommunicationException is not retried here. It
        /// becomes a COMException carrying only its message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText,
            ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }
        #endregion

        /// <summary>
        /// p_data_in is stored before the call, so even a failed attempt sets the input that
        /// InicializaServer replays later. The method never reconnects on its own, so
        /// InicializaServer, which calls it, cannot loop back into itself.
        /// </summary>
        public int ProgramLogin(object p_data_in,
                         out object p_data_out,
                         out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // The cast sits inside the try. A non-array input therefore becomes a COMException
                // with the exception message and no type name.
                object[] newIn = (object[])p_data_in;
                object[] objOut;

                int result = com.ProgramLogin(newIn, out objOut, out p_txtError);
                p_data_out = objOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException ex)
            {
                // A timeout is the one case that does not throw: the caller gets -1, a boxed 0 as
                // output and the timeout message as the error text. InicializaServer treats that
                // -1 as a failed login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return -1;
            }
            catch (Exception exe)
            {
                throw new COMException(exe.Message);
            }
        }

        /// <summary>
        /// p_data_in must be DBNull or an object[]. DBNull is sent as { "" }, and the cast runs
        /// before the try.
        /// </summary>
        public int Generic(object pDataIN,
                           out object pDataOUT)
        {
            object[] newIn;
            if (pDataIN is System.DBNull)
            {
                newIn = new object[1];
                newIn[0]="";
            }
            else
                newIn = (object[])pDataIN;
            try
            {
                object[] objOut;
                int result = com.Generic(newIn, out objOut);
                pDataOUT = objOut;
                return result;
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce )
            {
                // Communication errors are not retried here. They are reported with the exception
                // type name and the session-expired text.
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }

        /// <summary>
        /// Returns the service's current date and time. Every failure, including lost connections,
        /// surfaces as a COMException whose text includes the exception type name.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. The service's output array is handed back to COM as a
        /// plain object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object   pArrPrograma,
                string pStParams,
                string pStTipUsua,
                string pStCodUsua,
                out object pDataOUT)
        {
            try
            {
                object[] newIn = (object[])pArrPrograma;
                object[] newOut;
                 com.BuscarPathProgramaArreglo(newIn, pStParams, pStTipUsua, pStCodUsua, out newOut);
                pDataOUT = newOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// The service's integer result is passed back unchanged. pDataIN must be an object[], or
        /// the cast fails and the failure becomes a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] newIn = (object[])pDataIN;
                return com.GenerarRMT(newIn);
            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// Forwards the array unchanged and returns nothing. Errors are mapped to COMException in
        /// the same way as the other non-retrying methods.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] newIn = (object[])pDataIN;
                com.AsignaEmpresa(newIn);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// Both the integer result and the service's error text are passed straight through.
        /// pStError therefore comes from the service, not from this bridge.
        /// </summary>
        public int EjecutarSQL(object pDataIN,
                               out object pDataOUT,
                               out string pStError)
        {
            try
            {
                object[] newIn = (object[])pDataIN;
                object[] newdataOUT;
                int result=  com.EjecutarSQL(newIn, out newdataOUT,out pStError);
                pDataOUT = newdataOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored address and service name, then replays the stored
        /// login. Any nonzero result throws, including the -1 that ProgramLogin returns on timeout;
        /// in that case the message is the timeout text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_serverAddress, g_serviceName);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Stores the endpoint for later reconnects and keeps the channel created by
        /// ServiceWrapper. It must be called before any service method.
        /// </summary>
        public void Set_Appserver(string serverAddress, string serviceName)
        {
            g_serverAddress = serverAddress;
            g_serviceName = serviceName;
            ServiceWrapper<IAppServerService> wrapper = new ServiceWrapper<IAppServerService>(serverAddress, serviceName);
            com = wrapper.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted WCF channel has to be aborted, because Close on a faulted channel throws.
        /// Otherwise Close shuts it down gracefully. The cast works because com is the channel
        /// object that ServiceWrapper creates.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
