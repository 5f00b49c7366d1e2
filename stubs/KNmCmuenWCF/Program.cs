// Plain stand-in for the Kactus application server KNmCmuenWCF, which cannot be had here.
// It serves the project's own contract IKNmCmuenWCF over net.tcp, one instance per session, and
// answers every call from that call's arguments or from what earlier calls of the same session set.
// Usage: mono KNmCmuenWCF.exe PORT   (runs until Enter is pressed)
namespace KNmCmuenWCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;

    using KNmCmuenBD.ServiceReference;

    public static class Program
    {
        public static ServiceHost Start(int port)
        {
            var host = new ServiceHost(typeof(KNmCmuenService), new Uri("net.tcp://localhost:" + port));
            host.AddServiceEndpoint(typeof(IKNmCmuenWCF), new NetTcpBinding(SecurityMode.Transport), "KNmCmuenWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Start(int.Parse(args[0]));
            Console.WriteLine("KNmCmuenWCF listening on net.tcp://localhost:{0}/KNmCmuenWCF; press Enter to stop", args[0]);
            Console.ReadLine();
            host.Close();
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmCmuenService : IKNmCmuenWCF
    {
        private string user;
        private string company;
        private readonly List<string> exits = new List<string>();
        private readonly Dictionary<string, object> providerData = new Dictionary<string, object>();
        private readonly Dictionary<string, string> providerCommands = new Dictionary<string, string>();

        private void CheckLogin()
        {
            if (user == null)
            {
                throw new FaultException("La sesion no ha iniciado: llame ProgramLogin primero");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            string password = pDataIN.Length > 1 ? pDataIN[1] as string : null;
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave vacios";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = string.Empty;
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckLogin();
            providerData[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            CheckLogin();
            object data;
            RecsOut = providerData.TryGetValue(ProviderName, out data) ? 1 : 0;
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            CheckLogin();
            return string.Join(",", providerData.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            CheckLogin();
            string command;
            providerCommands.TryGetValue(ProviderName, out command);
            return command;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CheckLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CheckLogin();
            providerCommands[ProviderName] = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
            exits.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma.Select(p => (object)string.Format("{0}/{1}/{2}/{3}.exe", company, pStTipUsua, pStCodUsua, p)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
            company = pDataIN[0] as string;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            CheckLogin();
            string statement = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(statement))
            {
                pDataOUT = new object[0];
                pStError = "La sentencia SQL esta vacia";
                return 1;
            }
            pDataOUT = new object[] { company, statement };
            pStError = string.Empty;
            return 0;
        }

        public int ProcesarBMO(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            CheckLogin();
            pDataOut = new object[] { company }.Concat(pDataIn).ToArray();
            pStError = string.Empty;
            return 0;
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            CheckLogin();
            pDataOut = pDataIn.Concat(exits).ToArray();
            pStError = string.Empty;
            return exits.Count;
        }
    }
}
