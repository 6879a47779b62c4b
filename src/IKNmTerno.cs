/*
 * Declares the COM-visible contract, under a fixed interface GUID, for KNmTerno's non-provider
 * operations: setting the server, login, generic calls, server date, program paths, company
 * assignment and SQL execution. Every structured argument travels as a loosely typed object.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmTernoBD
{
    [Guid("DE316200-2402-4401-8864-36243C75B130")]
    [ComVisible(true)]
    public interface IKNmTerno
    {
        void Set_Appserver(string valueA, string valueB);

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
