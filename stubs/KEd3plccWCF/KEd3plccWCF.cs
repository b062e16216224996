// Plain stand-in for the Kactus application server, to try and test KEd3plccBD on this machine.
// It hosts IKEd3plccWCF over net.tcp, a session per client, and answers every call from what the
// call sent: it keeps one data packet per provider in memory and sends the other values back.
// Usage: mono KEd3plccWCF.exe localhost:PUERTO SERVICIO
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KEd3plccBD.ServiceReference;

namespace KEd3plccWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KEd3plccWCF : IKEd3plccWCF
    {
        private static readonly Dictionary<string, byte[]> paquetes = new Dictionary<string, byte[]>();
        private bool logueado;

        public static ServiceHost Abrir(string servidor, string servicio)
        {
            var host = new ServiceHost(typeof(KEd3plccWCF));
            host.AddServiceEndpoint(typeof(IKEd3plccWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + servidor + "/" + servicio);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Abrir(args[0], args[1]);
            Console.WriteLine("Servidor Kactus de prueba en net.tcp://{0}/{1} (Ctrl+C lo detiene)", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Validar()
        {
            if (!logueado)
                throw new FaultException("La sesión no ha ingresado al servidor");
        }

        private int Devolver(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Validar();
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = pDataIN;
            if (Convert.ToString(pDataIN[0]) == "")
            {
                pStError = "Debe ingresar el usuario";
                return 1;
            }
            logueado = true;
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Validar();
            lock (paquetes)
                paquetes[ProviderName] = (byte[])Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Validar();
            byte[] paquete;
            lock (paquetes)
                if (!paquetes.TryGetValue(ProviderName, out paquete))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
            RecsOut = Count;
            return paquete;
        }

        public object AS_GetProviderNames()
        {
            Validar();
            lock (paquetes)
                return string.Join(",", paquetes.Keys);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Validar();
            return string.Join(",", Data);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Validar();
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Validar();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Validar();
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            string error;
            return Devolver(pDataIN, out pDataOUT, out error);
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Validar();
            Console.WriteLine("ActualizarSalidas: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Validar();
            pDataOUT = new object[] { string.Join(",", pArrPrograma), pStParams, pStTipUsua, pStCodUsua };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Validar();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Validar();
            Console.WriteLine("AsignaEmpresa: " + string.Join(",", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Devolver(pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver(pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver(pDataIn, out pDataOut, out pStError);
        }
    }
}
