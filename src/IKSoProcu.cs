/*
 * Declares the COM-visible contract, fixed by its GUID, that COM clients use on KSoProcu: endpoint
 * setup, a login exchanging untyped data arrays, a generic call, a server date lookup and SQL
 * execution returning error text.
 */
using System;
using System.Runtime.InteropServices;
using Midas;

namespace KSoProcuBD
{
    [ComVisible(true)]
    [GuidAttribute("089FF5BA-7E91-471C-8C92-1665E38EFC01")]

    public interface IKSoProcu 
    {       
        void Set_Appserver(string endpointConfigurationName, string remoteAddress);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out  object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
