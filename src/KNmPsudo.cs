/*
 * Exposes a COM object that relays each IKNmPsudo and IAppServer call to the operation of the same
 * name on the WCF channel held in com. Set_Appserver must run first to build that channel, and
 * ProgramLogin should run next, because its input is kept so a lost session can be rebuilt. Loose
 * Object arguments from COM are turned into the object arrays the contract takes, and exceptions
 * from a first attempt are mostly rethrown as COMException. On a CommunicationException several
 * methods call InicializaServer, which makes a new channel and logs in again, and then repeat the
 * call once.
 */
using System;
using System.Runtime.InteropServices;
using Midas;


using System.ServiceModel;
using KNmPsudoBD.ServiceReference;
using System.ServiceModel.Channels;


namespace KNmPsudoBD
{
    /// <summary>
    /// AutoDual exposes every public method, the IAppServer ones included, through a dual interface
    /// that both late- and early-bound COM clients can call; clients create the object through the
    /// ProgId and Guid given here.
    /// </summary>
    [Guid("11F70AD8-9E5E-4AAD-8EF1-F769AF7127B7")]
    [ComVisible(true),ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmPsudoBD.KNmPsudo")]

    public class KNmPsudo : IKNmPsudo, IAppServer, IDisposable
    {
        /// <summary>
        /// Current channel to the service, replaced by each Set_Appserver call and cast to
        /// IClientChannel to abort or close it; while it is null, calls fail with
        /// NullReferenceException inside their try and come back as a COMException.
        /// </summary>
        IKNmPsudoWCF com;

        /// <summary>
        /// g_data_in is the last login input, kept by ProgramLogin for InicializaServer to replay;
        /// g_data_out only receives the replayed login's output.
        /// </summary>
        Object g_data_in, g_data_out;
        /// <summary>
        /// g_Txterror receives the replayed login's error text, which becomes the COMException
        /// message when that login returns 1; g_valueA and g_valueB keep the Set_Appserver
        /// arguments for the same replay.
        /// </summary>
        String g_Txterror, g_valueA, g_valueB;


        /// <summary>
        /// Fixed text that follows the exception's type name in the COMException message for
        /// timeouts and for some connection failures, e.g. System.TimeoutException followed by this
        /// text.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Reconnects with the address and credentials from the last Set_Appserver and replays the
        /// last login input; callers must have logged in once, or g_data_in is null and the login
        /// cast fails. A login result of 1 becomes a COM error carrying the login's error text.
        /// </summary>
        private void InicializaServer()
        {
            // A new channel is needed because a faulted WCF channel cannot be reused; since the
            // contract requires a session, the new channel starts a fresh one, so the login is
            // sent again before the failed call is repeated.
            this.Set_Appserver(this.g_valueA, this.g_valueB);
            // ProgramLogin stores the same input back into g_data_in. A connection failure or
            // timeout during this login also returns 1 rather than throwing, so it too surfaces as
            // a COMException carrying that exception's message.
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        #region IKNmPsudo Members


        /// <summary>
        /// Stores both values so a later reconnect can rebuild the channel with the same arguments;
        /// the previous channel is aborted once the new one is made.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            this.g_valueA = valueA;
            this.g_valueB = valueB;

            IKNmPsudoWCF previous = com;
            // The new channel is built before the old one is dropped, so if building throws, com
            // still holds the previous channel even though g_valueA and g_valueB already hold the
            // new values.
            com = (new KactusDiscovery.ServiceWrapper<IKNmPsudoWCF>(valueA, valueB)).Channel;
            // Abort, not Close, because the old channel may be the faulted one being replaced, and
            // Close on a faulted channel throws.
            if (previous != null)
                ((IClientChannel)previous).Abort();
        }

        #endregion




        #region IAppServer Members

        /// <summary>
        /// Forwards a provider delta; a connection failure leads to one reconnect and a resend of
        /// the same arguments.
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount,
                                  ref Object OwnerData)
        {
            try
            {
                Object vResultado = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value, which COM interop passes as a null variant
                // (VT_NULL) rather than an empty one, so a service returning nothing yields Null
                // to the caller.
                if (vResultado == null)
                    return DBNull.Value;
                else
                    return vResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // A FaultException is an error the service itself reported, so reconnecting would
                // not help and only its message is passed on; it derives from
                // CommunicationException, so this clause must stay above that one.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // If the replayed login returns 1, its COMException leaves here and the delta is
                // not resent.
                InicializaServer();

                // The retry runs inside the catch clause, so anything it throws skips the clauses
                // below and reaches the caller as its original exception type, not a COMException.
                Object vResultado = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (vResultado == null)
                    return DBNull.Value;
                else
                    return vResultado;
            }
            catch (System.TimeoutException ex)
            {
                // Not retried: the service may already have applied the delta.
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                // Type name and message are joined with no separator: the full type name is
                // followed directly by the message text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Fetches records from a provider; it is the only method that reconnects and retries after
        /// a timeout as well as after a connection failure.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options,
                                   String CommandText, ref Object Params, ref Object OwnerData)
        {
            // Null CommandText is sent as an empty string, and a DBNull Params becomes an empty
            // string that the next step wraps as { "" }.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";

            System.Object[] vParametros;

            // The contract takes an object array: an array passes unchanged, any other value is
            // wrapped, e.g. Params = 7 becomes { 7 }.
            if (Params is Object[])
                vParametros = (System.Object[])Params;
            else
            {
                vParametros = new System.Object[1];
                vParametros[0] = Params;
            }

            try
            {
                // vParametros is built before the try, so both retries below send the same array.
                Object vResultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParametros, ref OwnerData);

                // The caller's Params comes back as an empty string after every successful call,
                // on any of the three paths.
                Params = "";

                return vResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                Object vResultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParametros, ref OwnerData);

                Params = "";

                return vResultado;
            }
            catch (System.TimeoutException)
            {
                // A timeout is answered the same way: reconnect, log in, and fetch once more; a
                // second failure propagates unconverted.
                InicializaServer();

                Object vResultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParametros, ref OwnerData);

                Params = "";

                return vResultado;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array; the cast runs before the try, so any other type
        /// raises InvalidCastException directly instead of a COMException.
        /// </summary>
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            System.Object[] vParametros;

            if (!(Data is System.DBNull))
                vParametros = (System.Object[])Data;
            else
            {
                // DBNull is sent as the one-element array { "" }.
                vParametros = new System.Object[1];
                vParametros[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, vParametros);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return this.com.AS_DataRequest(ProviderName, vParametros);
            }

            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's provider list unchanged, with no null-to-DBNull step, and handles
        /// failures as AS_ApplyUpdates does.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return this.com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same failure handling as AS_GetProviderNames; OwnerData goes to the service by reference
        /// and comes back with whatever it returns.
        /// </summary>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and RequestType are forwarded unchanged; failures are handled as in AS_GetParams,
        /// with one reconnect and retry on a connection failure.
        /// </summary>
        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other IAppServer methods, a connection failure here is not retried; it
        /// becomes a COMException with the exception's own message, and Params and OwnerData carry
        /// back what the service returns.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region IKNmPsudo Members

        /// <summary>
        /// g_data_in is set before the cast, so whatever was passed, even input that fails the cast
        /// or the login, is what InicializaServer will replay later.
        /// </summary>
        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                this.g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, which the last clause turns into
                // a COMException carrying only its message.
                Object[] pTmpDataIn = (Object[])p_data_in;

                Object[] pTmpDataOut;
                Int32 Resultado = this.com.ProgramLogin(pTmpDataIn, out pTmpDataOut, out p_txtError);
                p_data_out = pTmpDataOut;
                return Resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Connection problems at login are returned as result 1 with the error text, not
                // thrown, so InicializaServer also treats them as a failed login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex)
            {
                // A timeout is answered like a connection failure: result 1, the exception's
                // message as error text, and p_data_out set to the boxed integer 0 instead of an
                // array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, the exception's type name is left out of this message.
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as { "" }, and any other non-array value fails the cast before the
        /// try. Connection failures and timeouts are not retried: both report the type name
        /// followed by Message.
        /// </summary>
        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            System.Object[] pTmpDataIn;

            if (pDataIN is System.DBNull)
            {
                pTmpDataIn = new System.Object[1];
                pTmpDataIn[0] = "";
            }
            else
                pTmpDataIn = (System.Object[])pDataIN;

            try
            {
                Object[] pTmpDataOut;
                Int32 Resultado = this.com.Generic(pTmpDataIn, out pTmpDataOut);
                pDataOUT = pTmpDataOut;

                return Resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the DateTime the service answers with; this and the following methods, except
        /// EjecutarSQL, never retry, and they separate the type name from the text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends pStCodProg as is and returns nothing; failures become COMExceptions with the type
        /// name and either Message or the exception's own text.
        /// </summary>
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object array; the three strings are forwarded unchanged
                // and pDataOUT gets the array the service returns.
                Object[] pTmpDataIn = (Object[])pArrPrograma;
                Object[] pTmpDataOUT;
                this.com.BuscarPathProgramaArreglo(pTmpDataIn, pStParams, pStTipUsua, pStCodUsua, out pTmpDataOUT);
                pDataOUT = pTmpDataOUT;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// A non-array pDataIN throws InvalidCastException inside the try, so it comes back as a
        /// COMException that starts with that type name.
        /// </summary>
        public Int32 GenerarRMT(Object pDataIN)
        {
            try
            {
                Object[] pTmpDataIn = (Object[])pDataIN;
                return this.com.GenerarRMT(pTmpDataIn);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                Object[] pTmpDataIn = (Object[])pDataIN;
                this.com.AsignaEmpresa(pTmpDataIn);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's result code along with its output array and error text; a
        /// connection failure triggers one reconnect and a repeat of the call.
        /// </summary>
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            try
            {
                Object[] pTmpDataIn = (Object[])pDataIN;
                Object[] pTmpDataout;

                Int32 vResultado = this.com.EjecutarSQL(pTmpDataIn, out pTmpDataout, out pStError);

                pDataOUT = pTmpDataout;

                return vResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A login result of 1 ends the call with that login's COMException before the
                // input is sent again.
                InicializaServer();

                // The cast is repeated because the locals of the try block are out of scope in
                // this catch.
                Object[] pTmpDataIn = (Object[])pDataIN;
                Object[] pTmpDataout;

                Int32 vResultado = this.com.EjecutarSQL(pTmpDataIn, out pTmpDataout, out pStError);

                pDataOUT = pTmpDataout;

                return vResultado;
            }
            catch (System.TimeoutException ex)
            {
                // Not retried: the statement may already have run on the server.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion


        #region IDisposable Members




        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A faulted channel is aborted, as in Set_Appserver; any other channel is closed, which
        /// ends its session with the service. When no channel was ever built there is nothing to
        /// release.
        /// </summary>
        public void Dispose()
        {


            if (com != null)
            {
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }


        }
        
      

        #endregion
    }
}
