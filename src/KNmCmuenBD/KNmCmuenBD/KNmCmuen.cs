/*
 * Exposes a COM object that forwards each IAppServer data-provider call and each bridge operation
 * to a session-based WCF service through the channel held in com. Set_Appserver must run first to
 * build that channel, and ProgramLogin stores its input so InicializaServer can later rebuild the
 * channel and log in again. Each forwarding method turns service errors into COMException. Fault
 * messages pass through unchanged, while communication and timeout failures either reconnect and
 * retry once or report the stored inactivity message, depending on the method. Dispose closes the
 * channel, or aborts it when it is faulted.
 */
namespace KNmCmuenBD
{
    using System;
    using System.Runtime.InteropServices;

    using KactusDiscovery;

    using KNmCmuenBD.ServiceReference;

    /// <summary>
    /// AutoDual gives COM clients a dual class interface, so every public member, including the
    /// IAppServer and IDisposable ones, can be called through early or late binding.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("ABF2B2C7-5A7F-42C7-8617-C3060BC67247")]
    [ProgId("KNmCmuenBD.KNmCmuen")]
    public class KNmCmuen : IAppServerBridge, Midas.IAppServer, IDisposable
    {
        #region Fields
        /// <summary>
        /// Proxy channel to the service. It is null until Set_Appserver runs and is replaced on
        /// every reconnect, so a call made before Set_Appserver reaches a catch-all handler and
        /// comes back as a COMException.
        /// </summary>
        private IKNmCmuenWCF com;
        /// <summary>
        /// Login input kept from the last ProgramLogin and replayed by InicializaServer. It stays
        /// null until a login has run.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These receive the output and error text of a replayed login. Only g_Txterror is read, to
        /// build the exception when the relogin returns 1.
        /// </summary>
        object  g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint from the last Set_Appserver call, reused by InicializaServer when it
        /// reconnects.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// Text appended to the exception type name when a call times out or loses its connection
        /// without a retry. It tells the user the inactivity time was exceeded and asks them to log
        /// in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// A null result from the service becomes DBNull.Value, so the COM caller receives a null
        /// variant rather than a null reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) 
        {
            try
            {
            object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            return data ?? DBNull.Value;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // ahead of the one below. A service-side fault keeps its message and is not
                // retried.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                 // A lost connection rebuilds the channel, logs in again and retries once. An
                 // exception thrown by the retry is not caught by this method and reaches the
                 // caller unchanged.
                 InicializaServer();
                object data2 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data2 ?? DBNull.Value;
            }
            catch (System.TimeoutException ex)
            {
                // A timeout reconnects so the next call gets a fresh session, but this call is not
                // retried and reports the inactivity message. If the relogin returns 1, its error
                // text is thrown instead.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                // Any other exception is reported with its full type name placed directly before
                // its message, with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        public object AS_GetRecords(
            string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) 
        {
            // COM inputs are normalised before sending: null text becomes empty, and a DBNull
            // parameter becomes an empty string that is wrapped below into a one-element array,
            // because the contract types Params as object[].
            if (CommandText == null)
            {
                CommandText = string.Empty;
            }

            if (Params is System.DBNull)
            {
                Params = string.Empty;
            }

            object[] P_arr_Params;
            // For example, a variant array arrives as object[] and is sent as it is, while a
            // single value 5 is sent as new object[] { 5 }.
            if (Params is object[])
            {
                P_arr_Params = (object[])Params;
            }
            else
            {
                P_arr_Params = new object[]{ Params };
            }
            try
            {
            var ret_val =  com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P_arr_Params, ref OwnerData);
                // Params is reset to an empty string after the call, so the array the service may
                // have updated by ref is not handed back to the caller.
                Params = string.Empty;
                return ret_val;
              
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                var ret_val2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P_arr_Params, ref OwnerData);
                     Params = string.Empty;
                    return ret_val2;
            }
            catch (System.TimeoutException)
            {
                // Here both a lost connection and a timeout reconnect and retry once, whereas
                // AS_ApplyUpdates does not retry on a timeout.
                InicializaServer();
                var ret_val2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P_arr_Params, ref OwnerData);
                     Params = string.Empty;
                     return ret_val2;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
          
               
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] P_arr_Params;
            // Data must be DBNull or an object array. The cast runs before the try block, so any
            // other value throws InvalidCastException straight to the caller without the
            // COMException wrapping.
            if (!(Data is System.DBNull))
            {
                P_arr_Params = (object[])Data;
            }
            else
            {
                // DBNull becomes a one-element array holding an empty string, which matches the
                // object[] the contract requires.
                P_arr_Params = new object[] { String.Empty };
            }
            try
            {
                return   com.AS_DataRequest(ProviderName, P_arr_Params);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException)
            {
                // A lost connection reconnects and retries once, while a timeout is only reported
                // and never retried.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, P_arr_Params);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_GetProviderNames()
        {
            try
            {
                return  com.AS_GetProviderNames();
            
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // This uses the same single reconnect-and-retry as the other read calls; a second
                // failure propagates unwrapped.
                InicializaServer();
                return com.AS_GetProviderNames();
                
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
             
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                  // OwnerData is passed by ref, so whatever the service writes into it reaches the
                  // COM caller.
                  return com.AS_GetParams(ProviderName, ref OwnerData);
            
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                  // The retry sends the same Row and RequestType again, along with OwnerData as
                  // left by the failed attempt.
                  return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Unlike the read calls above, a lost connection here neither reconnects nor
                // retries; its message is passed on as a COMException.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
         
        }
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The raw input is saved before the call so InicializaServer can replay it. The
                // save happens even when the login then fails.
                g_data_in = p_data_in;
                object[] pDataOUT;
                // p_data_in must be an object array. Any other type fails the cast, and the last
                // handler reports it with only its message, without the type name.
                int w_viError = com.ProgramLogin((object[])p_data_in, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return w_viError;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Connection loss and timeout are not thrown. The output becomes 0, the error text
                // carries the exception message and 0 is returned. Because InicializaServer treats
                // only 1 as a failed login, a relogin that fails this way does not throw.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            { 
                 throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
             
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] P_arr_DataIn;
            // DBNull input becomes a one-element array holding an empty string. Anything else must
            // be an object array, and because this cast is outside the try, a wrong type throws
            // InvalidCastException without being wrapped.
            if (pDataIN is System.DBNull)
            {
                P_arr_DataIn = new object[1];
                P_arr_DataIn[0] = string.Empty;
            }else{
                P_arr_DataIn = (object[])pDataIN;
            }

            try
            {
                object[] pDataOutArr;
                var w_viRespuesta = com.Generic(P_arr_DataIn, out pDataOutArr);
                pDataOUT = pDataOutArr;
                return w_viRespuesta;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // There is no retry here: both a lost connection and a timeout are reported with
                // the inactivity message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }
        #endregion


        #region Methods

        /// <summary>
        /// Rebuilds the channel from the stored host and port, then replays the last login, whose
        /// stored input is null if no login has run. A return value of 1 counts as a failed login
        /// and is thrown with the service's error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // The replay goes through ProgramLogin, which assigns g_data_in the same value again,
            // so the stored input does not change.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // A new channel is created through ServiceWrapper and replaces the current one. The
            // stored host and port let InicializaServer repeat this step.
            this.com = new ServiceWrapper<IKNmCmuenWCF>(host, port).Channel;
        }


        #endregion

        #region Event Handlers

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #endregion

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel must be aborted, because Close throws on it. A channel in
                // any other state is closed normally.
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                    return;
                }
                ((System.ServiceModel.IClientChannel)com).Close();
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // There is no retry: a lost connection or a timeout is reported as the type name,
                // two spaces and the inactivity message, for example "System.TimeoutException  El
                // tiempo de inactividad...".
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // The program code is passed through unchanged, and errors are mapped the same way
                // as in BuscarFechaServidor.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                   
                   object[] datasalida;
	            // pArrPrograma must be an object array. This cast is inside the try, so a wrong
	            // type becomes a COMException naming InvalidCastException. The out array is
	            // returned to COM as a plain object.
	            com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams,pStTipUsua, pStCodUsua , out datasalida);
                pDataOUT = datasalida;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service's integer result is returned unchanged. A non-array pDataIN is
                // reported as a COMException naming InvalidCastException.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Like GenerarRMT, the input must be an object array, and nothing is returned on
                // success.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            // Separate locals serve the retry path, so the out values from the failed first call
            // are never used.
            object[] pDataOutArr;
            int w_viRespuesta;
            object[] pDataOutArr2;
            int w_viRespuesta2;

            try
            {
                // pStError is an out parameter, so on the retry path the second call writes it
                // again.
                w_viRespuesta = com.EjecutarSQL((object[])pDataIN, out pDataOutArr, out pStError);
                pDataOUT = pDataOutArr;
                return w_viRespuesta;
                
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // As in AS_ApplyUpdates, a lost connection reconnects and retries once, while a
                // timeout reconnects and then reports the inactivity message without retrying.
                InicializaServer();
                w_viRespuesta2 = com.EjecutarSQL((object[])pDataIN, out pDataOutArr2, out pStError);
                pDataOUT = pDataOutArr2;
                return w_viRespuesta2;
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int ProcesarBMO(object pDataIn, out object pDataOut, out string pStError)
        {

            try
            {
                object[] pDataOutArr;
                // The service's status code and error text are returned unchanged, and there is no
                // retry on connection loss or timeout.
                var w_viRespuesta = com.ProcesarBMO((object[])pDataIn, out pDataOutArr, out	pStError);
                 
                pDataOut = pDataOutArr;
                return w_viRespuesta;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataOutArr;
                // This follows the same pattern as ProcesarBMO: no reconnect, and the service's
                // status and error text come back as they are.
                var w_viRespuesta = com.progreso((object[])pDataIn, out pDataOutArr, out pStError);

                pDataOut = pDataOutArr;
                return w_viRespuesta;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
    }
}
