/*
 * Declares the COM-visible interface, fixed by its Guid, through which COM clients set the server,
 * log in and make the other calls that KNmPsudo forwards to the service; parameters are plain
 * Object so any COM variant can be passed.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPsudoBD
{
    [Guid("7A550C8B-FADD-4ED6-B44E-FEC70561A874")]
    [ComVisible(true)]
    public interface IKNmPsudo
    {
        void Set_Appserver(String valueA, String valueB);
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }
}
