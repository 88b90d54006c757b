/*
 * Console client that connects to the server named by the host and port arguments, logs in with
 * the user and password arguments, and runs a short sequence of calls, printing each result, only
 * when the login returns 0.
 */
using System;
using KNmHtrbaBD;

namespace Cliente
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            KNmHtrba servidor = new KNmHtrba();
            servidor.Set_Appserver(args[0], args[1]);
            object datos; string error;
            int resultado = servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + resultado + " " + error);
            if (resultado == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());
                servidor.AsignaEmpresa(new object[] { "01" });
                // The output is cast to an object array, and only its first element is printed.
                Console.WriteLine("EjecutarSQL: " + servidor.EjecutarSQL(new object[] { "SELECT * FROM NM_CONTR" }, out datos, out error) + " " + ((object[])datos)[0]);
                object duenio = null; int errores, registros; object parametros = DBNull.Value;
                servidor.AS_ApplyUpdates("dspContratos", new byte[] { 1, 2, 3 }, -1, out errores, ref duenio);
                Console.WriteLine("AS_ApplyUpdates: " + errores + " errores");
                byte[] paquete = (byte[])servidor.AS_GetRecords("dspContratos", -1, out registros, 0, null, ref parametros, ref duenio);
                // BitConverter prints the bytes in hex, so a package of 1, 2, 3 shows as 01-02-03.
                Console.WriteLine("AS_GetRecords: " + registros + " registro, " + BitConverter.ToString(paquete));
            }
            servidor.Dispose();
        }
    }
}
