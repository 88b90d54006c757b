/*
 * Exposes a COM object that forwards each call to a session-based WCF channel (IKNmHtrbaWCF) and
 * turns WCF failures into COMException for the COM caller. Set_Appserver must run first, because
 * it saves the server and port and creates the channel that every other method uses. ProgramLogin
 * saves its input, so InicializaServer can build a new channel and log in again with that input.
 * Some methods do this after a communication or timeout error and then retry the call once; the
 * others only report the error. Dispose releases the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using KactusDiscovery;
using KNmHtrbaBD.ServiceReference;

namespace KNmHtrbaBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B63F193B-F2EC-473C-B86B-7AF5ADE2156F")]
    [ProgId("KNmHtrbaBD.KNmHtrba")]
    public class KNmHtrba : IAppServerFacade, IAppServer,IDisposable
    {

        /// <summary>
        /// Channel proxy created by Set_Appserver and replaced on each reconnect. It is null before
        /// Set_Appserver, so an earlier call fails with a NullReferenceException inside the try,
        /// and the general catch rethrows it as a COMException.
        /// </summary>
        ServiceReference.IKNmHtrbaWCF com;

        /// <summary>
        /// Input of the last ProgramLogin call, saved so that InicializaServer can replay the
        /// login; the two fields below receive the replayed login's output and error text.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and port saved by Set_Appserver so InicializaServer can rebuild the channel
        /// without the caller.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        /// <summary>
        /// Forwards the update to the service. A null result is returned as DBNull.Value. A service
        /// fault is rethrown with its message alone. A communication error or timeout leads to one
        /// reconnect and one retry. An exception thrown during that retry is not caught by the
        /// sibling catch clauses, so it leaves this method as it is, without wrapping.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object RetVal;
            try
            {
                RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (RetVal == null) return DBNull.Value;
                return RetVal;
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                // Builds a new channel and replays the saved login before repeating the same call.
                InicializaServer();
                RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (RetVal == null) return DBNull.Value;
                return RetVal;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (RetVal == null) return DBNull.Value;
                return RetVal;
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + exGen.Message);
            }
        }

        /// <summary>
        /// Adapts COM-style arguments to the contract, which needs a non-null CommandText and an
        /// object[] Params. On a communication error or timeout it reconnects and retries once, as
        /// AS_ApplyUpdates does.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) { Params = ""; }
            // An array passes through unchanged; any other value is wrapped in a one-element
            // array. For example, Params = 5 becomes {5}, and a DBNull changed to "" above becomes
            // {""}.
            object[] tmpParam; if ((Params is object[]) & !(Params is DBNull)) { tmpParam = (object[])Params; } else { tmpParam = new object[1]; tmpParam[0] = Params; }
            object RetVal;
            try
            {
                // After the call Params is set to "", so the caller never sees the values the
                // service sends back through tmpParam.
                RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmpParam, ref OwnerData); Params = "";
                return RetVal;
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmpParam, ref OwnerData); Params = "";
                return RetVal;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmpParam, ref OwnerData); Params = "";
                return RetVal;
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + exGen.Message);
            }

        }

        /// <summary>
        /// A DBNull Data is sent as {""}. Any other value is cast to object[] before the try, so a
        /// non-array throws InvalidCastException straight to the caller. Only a communication error
        /// reconnects and retries; a timeout is reported with the inactivity message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] tmpData; if (!(Data is DBNull)) { tmpData = (object[])Data; } else { tmpData = new object[1]; tmpData[0] = ""; }
            try
            {
                // Same error handling as AS_GetProviderNames, AS_GetParams and AS_RowRequest
                // below.
                return com.AS_DataRequest(ProviderName, tmpData);
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, tmpData);
            }
            catch (TimeoutException exTime)
            {
                // The message is the exception type name joined to MensajeInactividad with no
                // separator, for example "System.TimeoutException" followed directly by the text.
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + exGen.Message);
            }
        }

        /// <summary>
        /// Reconnects and retries once on a communication error; a timeout becomes a COMException
        /// with the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + exGen.Message);
            }

        }

        /// <summary>
        /// OwnerData is passed by ref straight through, so any value the service returns in it
        /// reaches the caller, including on the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + exGen.Message);
            }

        }

        /// <summary>
        /// Forwards the row request unchanged, with the same single retry on a communication error.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + exGen.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A communication error is rethrown with its own message only, and a
        /// timeout with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException exComm)
            {
                throw new System.Runtime.InteropServices.COMException(exComm.Message);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + exGen.Message);
            }

        }

        /// <summary>
        /// Text appended to the exception type name when a communication error or timeout is
        /// reported instead of retried. The AS_ methods and Generic join the two directly; the
        /// methods from BuscarFechaServidor on put two spaces between them.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Logs in on the current channel and returns the service result. A communication error or
        /// timeout does not throw: it returns 0, sets p_data_out to 0 and puts the exception
        /// message in p_txtError. Because InicializaServer calls this method, a replayed login that
        /// fails this way lets the retry go ahead.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast and the call, so even a failed login leaves this input for
                // the next reconnect.
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, and the general catch rethrows it
                // with the message alone, without the type name.
                object[] TData = (object[])p_data_in;
                object[] TDataOut;
                int intRetVal = com.ProgramLogin(TData, out TDataOut, out p_txtError);
                p_data_out = TDataOut;
                return intRetVal;
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException exComm)
            {
                p_data_out = 0; p_txtError = exComm.Message;
                return 0;
            }
            catch (TimeoutException exTime)
            {
                p_data_out = 0; p_txtError = exTime.Message;
                return 0;
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.Message);
            }

        }

        /// <summary>
        /// A DBNull input is sent as {""}. Any other value is cast before the try, so a non-array
        /// fails unwrapped. Errors are never retried: a communication error and a timeout both
        /// produce the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] TDataIn;
            if (pDataIN is DBNull) { TDataIn = new object[1]; TDataIn[0] = ""; }
            else TDataIn = (object[])pDataIN;
            try
            {
                object[] TdataOut;
                int IRetVal = com.Generic(TDataIn, out TdataOut);
                pDataOUT = TdataOut;
                return IRetVal;
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException exComm)
            {
                throw new System.Runtime.InteropServices.COMException(exComm.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + exGen.Message);
            }

        }

        /// <summary>
        /// Returns the service's date and time. As with the four methods after it, errors are never
        /// retried and each message is the type name, two spaces, then the inactivity text or the
        /// exception message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException exComm)
            {
                throw new System.Runtime.InteropServices.COMException(exComm.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + "  " + exGen.Message);
            }

        }

        /// <summary>
        /// Forwards the code unchanged; it has nothing to return.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException exComm)
            {
                throw new System.Runtime.InteropServices.COMException(exComm.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + "  " + exGen.Message);
            }
        }

        /// <summary>
        /// The cast is inside the try, so a non-array pArrPrograma becomes a COMException starting
        /// "System.InvalidCastException  ".
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] tmpArrPrograma = (object[])pArrPrograma;
                object[] tmpSalida;
                com.BuscarPathProgramaArreglo(tmpArrPrograma, pStParams, pStTipUsua, pStCodUsua, out tmpSalida);
                pDataOUT = tmpSalida;
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException exComm)
            {
                throw new System.Runtime.InteropServices.COMException(exComm.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + "  " + exGen.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; the input must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] tmpDataIn = (object[])pDataIN;
                int intRetVal = com.GenerarRMT(tmpDataIn);
                return intRetVal;
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException exComm)
            {
                throw new System.Runtime.InteropServices.COMException(exComm.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + "  " + exGen.Message);
            }

        }

        /// <summary>
        /// Sends the array to the service with no result. Invalid input or a connection error
        /// becomes a COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] tmpDataIn = (object[])pDataIN;
                com.AsignaEmpresa(tmpDataIn);
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException exComm)
            {
                throw new System.Runtime.InteropServices.COMException(exComm.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException exTime)
            {
                throw new System.Runtime.InteropServices.COMException(exTime.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + "  " + exGen.Message);
            }
        }

        /// <summary>
        /// Retries once after a communication error or timeout, as AS_ApplyUpdates does, but wraps
        /// other failures with the two-space separator.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] tmpDataIn; object[] tmpDataOut; int intRetVal;

            try
            {
                tmpDataIn = (object[])pDataIN;
                intRetVal = com.EjecutarSQL(tmpDataIn, out tmpDataOut, out pStError);
                pDataOUT = tmpDataOut;
                return intRetVal;
            }
            catch (FaultException exFault)
            {
                throw new System.Runtime.InteropServices.COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because C# does not treat tmpDataIn as definitely assigned
                // at the start of a catch block, even if the try had already assigned it.
                tmpDataIn = (object[])pDataIN;
                intRetVal = com.EjecutarSQL(tmpDataIn, out tmpDataOut, out pStError);
                pDataOUT = tmpDataOut;
                return intRetVal;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                tmpDataIn = (object[])pDataIN;
                intRetVal = com.EjecutarSQL(tmpDataIn, out tmpDataOut, out pStError);
                pDataOUT = tmpDataOut;
                return intRetVal;
            }
            catch (Exception exGen)
            {
                throw new System.Runtime.InteropServices.COMException(exGen.GetType().FullName + "  " + exGen.Message);
            }
        }

        /// <summary>
        /// Saves the endpoint and replaces com with the Channel of a new ServiceWrapper for that
        /// server and port. Any later call goes to this endpoint, but the new channel has no login
        /// until ProgramLogin or InicializaServer runs.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            com = new ServiceWrapper<IKNmHtrbaWCF>(pStServidor, pStPuerto).Channel;
        }

        /// <summary>
        /// Reconnect step used by the retrying methods: it rebuilds the channel from the saved
        /// endpoint and then replays the saved login.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            // A login result of 1 throws a COMException carrying the service's error text, so the
            // caller's retry does not run. Any other result, including the 0 that ProgramLogin
            // returns on a communication error, lets the retry go ahead.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the channel if one was created. The proxy is cast to IClientChannel to read its
        /// state and close it.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel is aborted, because Close on a faulted channel throws. A
                // channel in any other state is closed normally.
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
