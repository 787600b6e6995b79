/*
 * Declares the COM-visible operations that AppServerComBridge adds beyond IAppServer: channel
 * setup, login and the service-specific calls. Arrays are typed as object so that COM variants can
 * be passed in and out.
 */
using System;
using System.Runtime.InteropServices;

namespace ComBridge
{
    [ComVisible(true)]
    [GuidAttribute("707176F3-4615-4EA1-BC54-A2BEA55B5F13")]
    public interface IAppServerComBridge
    {

        /// <summary>
        /// Must come first, because it creates the channel that every other method of this
        /// interface uses.
        /// </summary>
        void Set_Appserver(string serverAddress, string serviceName); 

        /// <summary>
        /// p_data_in should hold an object array. The value is also stored for automatic re-login
        /// after a lost connection.
        /// </summary>
        int ProgramLogin(Object p_data_in,
                         out Object p_data_out,
                         out string p_txtError);
        int Generic(object pDataIN,
                    out Object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object   pArrPrograma,
                        string pStParams,
                        string pStTipUsua,
                        string pStCodUsua,
                         out object pDataOUT);
         int GenerarRMT(object pDataIN);
         void AsignaEmpresa(object pDataIN);
         int EjecutarSQL(object pDataIN,
                        out object pDataOUT,
                        out string pStError);
    }
}
