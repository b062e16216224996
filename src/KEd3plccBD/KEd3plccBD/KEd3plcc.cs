/*
 * Exposes a WCF session channel to COM clients, forwarding each call to the matching IKEd3plccWCF
 * operation and converting between COM variants and the object arrays that contract expects.
 * Set_Appserver creates the channel and ProgramLogin records the login payload; the recovery path
 * reuses the stored server, service and login data, so both should run before other calls. On a
 * communication failure or timeout some methods rebuild the channel, log in again through
 * InicializaServer and retry once, while others report the failure with a fixed inactivity text or
 * a status code. WCF faults and any other errors are rethrown as COMException. Dispose closes or
 * aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KEd3plccBD.ServiceReference;
using Midas;

namespace KEd3plccBD
{
    /// <summary>
    /// AutoDual exposes the class's own members to COM for both early and late binding, and the
    /// ProgId lets script clients create the object by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("F0E24D9D-FCCE-4AD2-85E2-28B935B2A25D")]
    [ProgId("KEd3plccBD.KEd3plcc")]
    public class KEd3plcc : IKEd3plcc, IAppServer, IDisposable
    {
        /// <summary>
        /// WCF proxy for the session; null until Set_Appserver runs, and replaced each time it
        /// runs, including during recovery in InicializaServer.
        /// </summary>
        private IKEd3plccWCF com;
        /// <summary>
        /// Last login payload passed to ProgramLogin, replayed by InicializaServer when a session
        /// has to be re-established.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the replayed login inside InicializaServer; g_Txterror becomes
        /// the COMException text when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and service last given to Set_Appserver, kept so InicializaServer can rebuild the
        /// channel against the same endpoint.
        /// </summary>
        private string g_servidor;
        private string g_servicio;

        /// <summary>
        /// Appended after the exception type name when a communication failure or timeout is
        /// reported instead of retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        /// <summary>
        /// Leaves the channel unset; a COM client must call Set_Appserver before any other member.
        /// </summary>
        public KEd3plcc()
        {
        }


        /// <summary>
        /// Rebuilds the channel from the stored endpoint and replays the stored login, so the
        /// session the server expects is restored before a retry. ProgramLogin turns communication
        /// failures and timeouts into a return of 1, which is raised here as a COMException
        /// carrying the error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            
            g_servidor = pStServidor;
            g_servicio = pStServicio;

            // Each call opens a new channel from the given server and service; every later call,
            // and any retry, goes through the channel created last.
            com =  new ServiceWrapper<IKEd3plccWCF>(pStServidor, pStServicio).Channel;
           
        }

        /// <summary>
        /// Applies delta packets to a specified provider.
        /// The specified provider can be remote or local.
        /// The middle tier application server sends delta packets to the application server instead of sending them directly to the database.
        /// </summary>
        /// <param name="ProviderName">The provider application name</param>
        /// <param name="Delta">Delta packet</param>
        /// <param name="MaxErrors">Maximum number of errors</param>
        /// <param name="ErrorCount">Error Counter</param>
        /// <param name="OwnerData">Common field shared by Client and Server</param>
        /// <returns></returns>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its handler must come first
            // or server-side faults would trigger a reconnect instead of being reported.
            try
            {
                var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant, so the caller always receives a value.
                return result == null ? DBNull.Value : result;
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect, log in again and retry once; an exception from the retry is not
                // caught by the handlers below and reaches the caller unwrapped.
                InicializaServer();
                var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return result == null ? DBNull.Value : result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return result == null ? DBNull.Value : result;
            }
            catch (Exception e)
            {
                // Any other error keeps its type name in the COM error text, with no separator
                // before the message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
            
        }

        /// <summary>
        /// Retrieves data packets.
        /// The specified provider can be remote or local.
        /// </summary>
        /// <param name="ProviderName">The provider application name</param>
        /// <param name="Count"> maximum number of records that can be returned</param>
        /// <param name="RecsOut">Records Out</param>
        /// <param name="Options">Options that control what kind of data packet is returned</param>
        /// <param name="CommandText">Command Text</param>
        /// <param name="Params">Parameters for query</param>
        /// <param name="OwnerData">Common field shared by Client and Server</param>
        /// <returns>Data Packet</returns>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
            {
                CommandText = "";
            }


            // A null variant from COM (DBNull) becomes an empty string, so it is then wrapped as a
            // one-element array like any scalar.
            if (Params is DBNull)
            {
                Params = "";
            }

            // The contract takes Params as object[]: an array from COM is passed as is, anything
            // else is wrapped. Example: Params = 7 gives [7]; Params = DBNull gives [""].
            var myParams = new object[1];

            if (Params is object[] && !(Params is DBNull))
            {
                myParams = (object[])Params; //No eliminar porque se utiliza
            }
            else
            {
                myParams[0] = Params;
            }


            try
            {
                // Count, Options and the prepared command text and parameters are forwarded;
                // RecsOut is filled by the service.
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myParams, ref OwnerData);
                // Params is cleared to an empty string after the call, so values the service
                // writes back into myParams do not reach the COM caller.
                Params = "";
                return result;
               
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Same reconnect-and-retry as AS_ApplyUpdates; the retry sends the same prepared
                // parameter array.
                InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myParams, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                // Timeouts are retried the same way as communication failures here.
                InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myParams, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            
        }

        /// <summary>
        /// It sends a two-way message (does not support one-way requests)
        /// </summary>
        /// <param name="ProviderName">The provider application name</param>
        /// <param name="Data">Data Packet</param>
        /// <returns>Data Packet</returns>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            // The contract takes an object[]; a null variant becomes [""], anything else is cast
            // to an array.
            var MyData = new object[1];
            if (!(Data is DBNull))
            {
                MyData = (object[]) Data;
            }
            else
            {
                MyData[0] = "";
            }
            

            try
            {
                // The prepared array is sent as the Data packet and the service's reply is
                // returned unchanged.
                return com.AS_DataRequest(ProviderName, MyData);
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures are retried; a timeout is reported with the
                // inactivity text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, MyData);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            
        }

        /// <summary>
        /// It enables a client application to retrieve the names of the providers serviced by a remote application server.
        /// </summary>
        /// <returns>A list of provider names</returns>
        public object AS_GetProviderNames()
        {
            try
            {
                // Provider names are returned as the service sends them, with no null-to-DBNull
                // mapping as in AS_ApplyUpdates.
                return com.AS_GetProviderNames();
              
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Same retry-on-communication-failure pattern as AS_DataRequest.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            
        }

        /// <summary>
        /// It retrieves the parameters for a provider.
        /// The specified provider can be remote or local.
        /// </summary>
        /// <param name="ProviderName">The provider application name</param>
        /// <param name="OwnerData">Common field shared by Client and Server</param>
        /// <returns>Parameters Value</returns>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                // OwnerData is passed by reference so the service's replacement value flows back
                // to the COM caller.
                return com.AS_GetParams(ProviderName, ref OwnerData);
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Retried once after reconnecting; timeouts are reported instead.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            
        }

        /// <summary>
        /// It enables a client application to send requests to a provider, where the response involves exactly one record in one of the datasets defined for that provider.
        /// </summary>
        /// <param name="ProviderName">The provider application name</param>
        /// <param name="Row">Row data request</param>
        /// <param name="RequestType">Request type</param>
        /// <param name="OwnerData">Common field shared by Client and Server</param>
        /// <returns>Response Data request</returns>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Same single retry after reconnecting as AS_GetParams.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                // No retry here: a communication failure is passed to the caller as a COMException
                // carrying only the exception's message.
                throw new COMException(CEx.Message);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
             try
            {
                // Saved before the call, even if the login then fails, so InicializaServer later
                // replays exactly this payload.
                g_data_in = p_data_in;
                // The COM variant must hold an object array to match the contract's login input.
                var myp_data_in = (object[]) p_data_in;
                object[] data_out;
                var result = com.ProgramLogin(myp_data_in, out data_out, out p_txtError);
                // The typed output array is boxed into the object out parameter that COM sees.
                p_data_out = data_out;
                return result;
               
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                // Communication failures and timeouts are returned as status 1 with the exception
                // text and 0 as the output, not thrown; InicializaServer depends on this to raise
                // its own error.
                p_data_out = 0;
                p_txtError = CEx.Message;
                return 1;
            }
            catch (TimeoutException TimeoutEx)
            {
                p_data_out = 0;
                p_txtError = TimeoutEx.Message;
                return 1;
            }
            catch (Exception e)
            {
                // Unlike most other methods, the type name is not added to the message here.
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {

            var data = new object[1];

            // A null variant is sent as [""]; otherwise the input must be an array.
            if (pDataIN is DBNull)
            {
                data[0] = "";
            }
            else
            {

                // Any other value is cast to object[] and passed through unchanged.
                data = (object[])pDataIN;
            }
            
            try
            {
                object[] data_out;
                var result = com.Generic(data, out data_out);
                pDataOUT = data_out;
                return result;
               
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                // Generic never reconnects: communication failures and timeouts are both reported
                // with the inactivity text.
                throw new COMException(CEx.GetType().FullName + this.Message);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The server's date and time, returned as a DateTime that COM receives as a date.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
           
            try
            {
                return com.BuscarFechaServidor();
                
            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                // From here on, type name and message are separated by two spaces.
                throw new COMException(CEx.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
            
        }

        public void ActualizarSalidas(string pStCodProg)
        {
          
            try
            {
                com.ActualizarSalidas(pStCodProg);
                
            }
            catch (FaultException e)
            {

                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException TimeoutEx)
            {
              throw new COMException(TimeoutEx.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
            
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
          
            try
            {
                // The program array is passed through, and the output array comes back boxed in
                // pDataOUT.
                var myData=(object[])pArrPrograma;
                object[] data_out;
                com.BuscarPathProgramaArreglo(myData, pStParams, pStTipUsua, pStCodUsua, out data_out);
                pDataOUT = data_out;
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
          
            try
            {
                // The status code comes straight from the service; every failure is thrown, never
                // returned as a code.
                var data = (object[])pDataIN;
                return com.GenerarRMT(data);
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
          
            try
            {
                // Returns nothing; success is the absence of a COMException.
                var data = (object[])pDataIN;
                com.AsignaEmpresa(data);
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException TimeoutEx)
            {
                throw new COMException(TimeoutEx.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            
            try
            {
                // As in the other array-taking methods, the COM variant must hold an object[].
                var data = (object[])pDataIN;
                object[] data_out;
                var result = com.EjecutarSQL(data, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries once for both communication failures and timeouts; the
                // input is cast again because the try block's variable is out of scope here.
                InicializaServer();
                object[] data_out;
                var data = (object[])pDataIN;
                var result = com.EjecutarSQL(data, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] data_out;
                var data = (object[])pDataIN;
                var result = com.EjecutarSQL(data, out data_out, out pStError);
                pDataOUT = data_out;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
     
            try
            {
                var data = (object[])pDataIn;
                object[] data_out;
                var result = com.Procesar(data, out data_out, out pStError);
                pDataOut = data_out;
                return result;
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException CEx)
            {
                // Procesar reports communication failures and timeouts as status 1 with the
                // exception text, like ProgramLogin, instead of reconnecting.
                pDataOut = 0;
                pStError = CEx.Message;
                return 1;
            }
            catch (TimeoutException TimeoutEx)
            {
                pDataOut = 0;
                pStError = TimeoutEx.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
           
            try
            {
                // Input cast and output boxing follow the same pattern as EjecutarSQL.
                var data = (object[])pDataIn;
                object[] data_out;
                var result = com.Progreso(data, out data_out, out pStError);
                pDataOut = data_out;
                return result;
                
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Progreso reconnects and retries once on communication failures and timeouts, as
                // EjecutarSQL does.
                InicializaServer();
                var data = (object[])pDataIn;
                object[] data_out;
                var result = com.Progreso(data, out data_out, out pStError);
                pDataOut = data_out;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var data = (object[])pDataIn;
                object[] data_out;
                var result = com.Progreso(data, out data_out, out pStError);
                pDataOut = data_out;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Cierra la conexión y libera los recursos.
        /// </summary>
        public void Dispose()
        {
            // Nothing to release if Set_Appserver was never called.
            if (this.com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws;
                // otherwise Close ends the session gracefully.
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }

            }
        }
    }
}
