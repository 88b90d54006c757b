// Stand-in for the Kactus application server's WCF service KNmHtrbaWCF: it hosts the
// library's own contract and computes each answer from what it receives.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using KNmHtrbaBD.ServiceReference;

namespace KNmHtrbaWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmHtrbaWCF : IKNmHtrbaWCF
    {
        private static string g_usuario;
        private static string g_clave;
        private static readonly Dictionary<string, object> g_proveedores = new Dictionary<string, object>();

        private string usuario;
        private object empresa;

        public static ServiceHost AbrirServidor(int puerto, string usuario, string clave)
        {
            g_usuario = usuario;
            g_clave = clave;
            ServiceHost host = new ServiceHost(typeof(KNmHtrbaWCF));
            host.AddServiceEndpoint(typeof(IKNmHtrbaWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/KNmHtrbaWCF");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = AbrirServidor(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("KNmHtrbaWCF escuchando en el puerto " + args[0] + "; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }

        private void Registrar(string operacion, params object[] recibido)
        {
            Console.WriteLine("[" + usuario + "/" + empresa + "] " + operacion + "(" + Texto(recibido) + ")");
            if (usuario == null && operacion != "ProgramLogin") throw new FaultException("Debe iniciar sesión");
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            if (arreglo == null) return Convert.ToString(valor);
            return "[" + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + "]";
        }

        private static object Datos(string ProviderName, object valor)
        {
            lock (g_proveedores)
            {
                if (valor != null) g_proveedores[ProviderName] = valor;
                g_proveedores.TryGetValue(ProviderName, out valor);
                return valor;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN);
            if (pDataIN.Length > 1 && Equals(pDataIN[0], g_usuario) && Equals(pDataIN[1], g_clave))
            {
                usuario = g_usuario;
                pDataOUT = new object[] { usuario }; pStError = "";
                return 0;
            }
            pDataOUT = new object[0]; pStError = "Usuario o clave no válidos";
            return 1;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            empresa = pDataIN[0];
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = new object[pDataIN.Length + 1];
            pDataOUT[0] = empresa;
            pDataIN.CopyTo(pDataOUT, 1);
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
            Console.WriteLine("Salida del programa " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = Array.ConvertAll(pArrPrograma, programa => (object)(programa + " " + pStParams));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN; pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            Datos(ProviderName, Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            object datos = Datos(ProviderName, null);
            RecsOut = datos == null ? 0 : 1;
            return datos;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params);
            Datos(ProviderName, CommandText);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return Data.Length;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName);
            return ProviderName;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (g_proveedores)
            {
                return string.Join(";", g_proveedores.Keys);
            }
        }
    }
}
