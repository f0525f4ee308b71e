/*
 * Exposes to COM a client proxy that forwards each call to a WCF session channel, reshaping COM
 * values such as DBNull and plain objects into the object[] forms the service contract expects.
 * Set_Appserver must run first to build the channel and record the endpoint, and ProgramLogin
 * records its input so that InicializaServer can rebuild the channel and log in again. Several
 * methods react to a CommunicationException, and two also react to a TimeoutException, by
 * reconnecting through InicializaServer and repeating the call once. The other methods report
 * these failures as a COMException, as every method does with service faults. Dispose closes the
 * channel, or aborts it when it is faulted.
 */
using System;
using System.Configuration;
using System.Windows;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;
using KSoProcuBD;

using ConfigurationManager = System.Configuration.ConfigurationManager;
using System.Runtime.InteropServices;
using Midas;
using KactusDiscovery;

namespace KSoProcuBD
{
    [ComVisible(true)]
    [GuidAttribute("65115BD5-9630-4354-B6C0-2E8CCB5DC4A9")]
    [ProgIdAttribute("KSoProcuBD.KSoProcu")]
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    public class KSoProcu : IKSoProcu, IAppServer, IDisposable
    {
        /// <summary>
        /// Proxy channel typed by the service contract; it is null until Set_Appserver runs and is
        /// replaced each time Set_Appserver runs, including on every reconnect.
        /// </summary>
        KSoProcuBD.ServiceReference.IKSoProcuWCF com;
        /// <summary>
        /// Last login input, kept so that InicializaServer can repeat the same login after
        /// rebuilding the channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the output and error text of the login replayed in InicializaServer; g_Txterror
        /// becomes the COMException message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint name and address from the latest Set_Appserver call, reused by InicializaServer
        /// to build an identical channel.
        /// </summary>
        private string g_endpointConfigurationName;
        private string g_remoteAddress;

        /// <summary>
        /// Appended to the exception type name (with no separator in the AS_ methods and two spaces
        /// elsewhere) when a communication or timeout failure is reported to the COM caller instead
        /// of retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        
        public KSoProcu()
        {
        }

        #region Metodos Appserver
        /// <summary>
        /// Reconnects after a communication failure by building a new channel from the stored
        /// endpoint and then replaying the stored login. Because the contract requires a session,
        /// the new session must be logged in before the failed call is repeated. This needs
        /// Set_Appserver and ProgramLogin to have run earlier. A login result of 1 ends the retry
        /// with a COMException carrying the server's error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_endpointConfigurationName, g_remoteAddress);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        
        /// <summary>
        /// The endpoint is stored before the channel is created, so a later reconnect uses the same
        /// values.
        /// </summary>
        public void Set_Appserver(string endpointConfigurationName, string remoteAddress)
        {
            g_endpointConfigurationName = endpointConfigurationName;
            g_remoteAddress = remoteAddress;
            com = new ServiceWrapper<KSoProcuBD.ServiceReference.IKSoProcuWCF>(endpointConfigurationName, remoteAddress).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }        

        #region Miembros de IAppServer

        /// <summary>
        /// Applies a client delta on the server. A null server result becomes DBNull.Value, which
        /// COM interop hands the caller as a null variant rather than as an empty object reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {                
                object data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (data_out == null) return DBNull.Value;

                return data_out;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // before the next one; otherwise a fault raised by the service would trigger a
                // reconnect and a repeat of the call.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // There is only one retry: if the reconnect or the repeated call throws, that
                // exception leaves this catch unconverted, because the sibling catch clauses do
                // not handle exceptions thrown from a catch block.
                InicializaServer();
                object data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data_out == null) return DBNull.Value;

                return data_out;
            }
            catch(TimeoutException ex)
            {
                // No retry: the server may already have applied the delta before the timeout.
                throw new COMException(ex.GetType().FullName + Message);
            }catch (Exception ex)
            {
                // Any other failure becomes a COMException whose text is the exception type name
                // followed directly by its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Reads records from a provider after normalizing the COM arguments. A null CommandText
        /// becomes an empty string, and Params is turned into an array: for example, DBNull gives
        /// [""], a scalar 7 gives [7], and an object[] is passed through as is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";

            object[] parametros;

            if (Params is object[] && !(Params is DBNull))
                parametros = (object[])Params;
            else
            {
                parametros = new object[1];
                parametros[0] = Params;
            }            

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);

                // The caller's Params is reset to an empty string instead of receiving the array
                // the server hands back through parametros; the retry paths do the same.
                Params = "";

                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, this method treats a timeout like a communication
                // failure: it reconnects and repeats the read once.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";

                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        /// <summary>
        /// Sends a custom request to a provider. DBNull becomes a one-element array holding an
        /// empty string, and any other value is cast to object[]. The cast sits outside the try, so
        /// a non-array argument throws InvalidCastException to the caller unconverted.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] iData;

            if (!(Data is DBNull))
                iData = (object[])Data;
            else
            {
                iData = new object[1];
                iData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, iData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, iData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the provider-name request unchanged, so only the shared error mapping applies:
        /// service faults become a COMException, a communication failure gets one reconnect and
        /// retry, and a timeout is reported with the inactivity message.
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference on both the first call and the retry, so the server's
        /// updated value reaches the COM caller.
        /// </summary>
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and RequestType go through unchanged, and the error handling matches AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
           
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        /// <summary>
        /// Runs a provider command; Params and OwnerData come back updated by reference. A
        /// communication failure here is not retried but reported as a COMException with only its
        /// message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        #endregion
                
        /// <summary>
        /// Forwards a login. The raw input is saved before the cast, so InicializaServer can replay
        /// exactly what the caller sent; the cast requires an object[], and any other type ends in
        /// the general catch.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] iDataIN = (object[])p_data_in;
                object[] iDataOUT;

                // The contract uses a typed object[] out parameter, so the output is received in
                // iDataOUT and then assigned to the COM-facing object out parameter.
                int value = com.ProgramLogin(iDataIN, out iDataOUT, out p_txtError);

                p_data_out = iDataOUT;

                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {               
                // Communication and timeout failures do not throw here: the result is 0,
                // p_data_out holds a boxed 0 instead of an array, and p_txtError holds the
                // exception message.
                p_data_out = 0;
                p_txtError = ex.Message;

                return 0;
            }
            catch (TimeoutException ex)
            {                                 
                p_data_out = 0;
                p_txtError = ex.Message;

                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
                
        /// <summary>
        /// Sends an untyped request array and returns the server's integer result together with its
        /// output array. DBNull becomes a one-element array holding an empty string, and any other
        /// value must be an object[]; that cast sits outside the try, so a wrong type throws
        /// InvalidCastException unconverted.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {              object[] iDataIN;
               object[] iDataOUT;

               if (pDataIN is DBNull)
               {
                   iDataIN = new object[1];
                   iDataIN[0] = "";
               }
               else
               {
                   iDataIN = (object[])pDataIN;
               }   
               
            try
            {                
                int value = com.Generic(iDataIN, out iDataOUT);
                            
                 pDataOUT = iDataOUT;

                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // There is no reconnect here: communication failures and timeouts both report the
                // inactivity message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

       /// <summary>
       /// Returns the server's date and time. Failures are reported with two spaces between the
       /// exception type name and the text, a format shared by the methods below.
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
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the program code and returns nothing; communication failures and timeouts are
        /// reported, not retried.
        /// </summary>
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
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

            
        }

        /// <summary>
        /// The program array is cast inside the try, so a non-array argument reaches the general
        /// catch and is reported as a COMException rather than an InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out  object pDataOUT)
            {

                try
                {
                    object[] ipArrPrograma = (object[])pArrPrograma;
                    Object[] opDataOUT;

                    com.BuscarPathProgramaArreglo(ipArrPrograma, pStParams, pStTipUsua, pStCodUsua, out opDataOUT);
                    
                   
                    pDataOUT = opDataOUT;

                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + Message);
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + Message);
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                }
            }

        /// <summary>
        /// Forwards an object[] request and returns the server's integer result; cast failures also
        /// end as a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                object[] iDataIN = (object[])pDataIN;

                return com.GenerarRMT(iDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Has the same shape and error handling as GenerarRMT but returns no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
           

            try
            {
                object[] iDataIN = (object[])pDataIN;

                com.AsignaEmpresa(iDataIN);
                
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Runs SQL through the server and returns its status, output array and error text. Both
        /// communication failures and timeouts reconnect and repeat the call once, and an exception
        /// from the repeated call escapes unconverted.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] iDataIN;
            object[] iDataOUT;
            int value;
            try
            {
                iDataIN = (object[])pDataIN;

                value = com.EjecutarSQL(iDataIN, out iDataOUT, out pStError);
                pDataOUT = iDataOUT;
                   
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                // The cast is repeated because C# treats a variable assigned inside a try block as
                // unassigned in its catch block, since the try may have failed before the
                // assignment.
                iDataIN = (object[])pDataIN;
                value = com.EjecutarSQL(iDataIN, out iDataOUT, out pStError);
                pDataOUT = iDataOUT;

                return value;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                iDataIN = (object[])pDataIN;
                value = com.EjecutarSQL(iDataIN, out iDataOUT, out pStError);
                pDataOUT = iDataOUT;

                return value;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Releases the channel. A faulted channel is aborted, because Close on a faulted channel
        /// throws; otherwise Close ends the session gracefully. Nothing happens if Set_Appserver
        /// never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The channel returned for the contract also implements IClientChannel, which
                // exposes the State checked here.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((ICommunicationObject)com).Close();
                }
            }
        }                
    }
}
