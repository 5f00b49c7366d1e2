/*
 * Declares the COM-visible contract, under a fixed interface GUID, for the bridge operations that
 * sit outside IAppServer. Array arguments are typed object so COM variants can pass through, and
 * the implementing class casts them to object arrays before forwarding.
 */
namespace KNmCmuenBD
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("16C3C253-3D33-4E75-ACA9-72682FF4EF3C")]
    public interface IAppServerBridge
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel that every other
        /// call uses.
        /// </summary>
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int ProcesarBMO(object pDataIn, out object pDataOut, out string pStError);
        int progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
