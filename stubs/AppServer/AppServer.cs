// Stand-in for the Kactus WCF application server, which is not rebuilt here: it serves
// ComBridge.ServiceReference.IAppServerService over net.tcp, prints each call it receives,
// and makes each answer from what the call was sent.
namespace AppServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using ComBridge.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        // What AS_ApplyUpdates keeps, by provider name, for all sessions.
        private static readonly Dictionary<string, object> store = new Dictionary<string, object>();

        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.Transport),
                "net.tcp://localhost:" + port + "/KNmGruTrWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Start(args.Length > 0 ? int.Parse(args[0]) : 8523);
            Console.WriteLine("Stand-in application server at " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Print(string call, params object[] values)
        {
            Console.WriteLine(call + "(" + string.Join(", ", values.Select(Show)) + ")");
        }

        private static string Show(object value)
        {
            if (value == null)
                return "null";
            if (value is byte[])
                return "0x" + BitConverter.ToString((byte[])value).Replace("-", "");
            if (value is object[])
                return "[" + string.Join(", ", ((object[])value).Select(Show)) + "]";
            return value is string ? "\"" + value + "\"" : value.ToString();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Print("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (store)
                store[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Print("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (store)
            {
                if (!store.ContainsKey(ProviderName))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                RecsOut = 1;
                return store[ProviderName];
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Print("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Print("AS_GetProviderNames");
            lock (store)
                return string.Join(",", store.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Print("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Print("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Print("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Print("ProgramLogin", (object)pDataIN);
            string user = (string)pDataIN[0];
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(user))
            {
                pStError = "Usuario requerido";
                return 1;
            }
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Print("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Print("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Print("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Print("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Print("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Print("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Print("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
