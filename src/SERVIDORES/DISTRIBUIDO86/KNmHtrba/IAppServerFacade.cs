/*
 * Declares the COM-visible contract, with a fixed interface Guid, for the non-provider calls that
 * KNmHtrba forwards to its WCF service: choosing the server, login, generic requests, reading the
 * server date, and running SQL. Set_Appserver must run before the others.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmHtrbaBD
{
    [ComVisible(true)]
    [Guid("CF6413A4-2D05-40E7-AD6E-0FD57D23B8ED")]
    public interface IAppServerFacade
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
