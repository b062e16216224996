/*
 * Declares the COM-visible contract a COM client binds to: choosing the server, program login, and
 * generic, SQL, processing and progress calls that pass loosely typed object arrays and return
 * integer status codes with error-text out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KEd3plccBD
{
    [ComVisible(true)]
    [Guid("5DF5692E-2E53-4A0E-846D-ED6130085197")]
    public interface IKEd3plcc
    {
        /// <summary>
        /// Must be called before any other member.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
