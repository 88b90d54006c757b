/*
 * Integration tests that start the service on a free loopback port and drive each client call over
 * WCF. xUnit creates a new instance for every test, so each test gets its own host and client, and
 * Dispose tears both down. Most tests log in first through Ingresar, because the service faults
 * every other call made before a successful login. Provider data is kept in a static dictionary,
 * so it survives a host restart within the same process.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmHtrba.Tests
{
    public class KNmHtrbaTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost host;
        private readonly KNmHtrbaBD.KNmHtrba cliente = new KNmHtrbaBD.KNmHtrba();
        private object datos;
        private string error;
        private object duenio;

        public KNmHtrbaTests()
        {
            // Binding to port 0 lets the system pick a free port, and the listener is stopped at
            // once so the service can take that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KNmHtrbaWCF.KNmHtrbaWCF.AbrirServidor(puerto, "usuario", "clave");
            cliente.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            cliente.Dispose();
            // Abort drops the host without waiting for open sessions to close.
            host.Abort();
        }

        private void Ingresar()
        {
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "usuario", "clave" }, out datos, out error));
        }

        [Fact]
        public void ProgramLoginDevuelveElUsuarioOElErrorYDisposeCierraLaSesion()
        {
            // A wrong password gives 1 and the service's error text, and the right one then gives
            // 0, the user name as output and an empty error.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "usuario", "mala" }, out datos, out error));
            Assert.Equal("Usuario o clave no válidos", error);
            Ingresar();
            Assert.Equal(new object[] { "usuario" }, (object[])datos);
            Assert.Equal("", error);
            cliente.Dispose();
            // After Dispose, any call is expected to throw COMException.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }

        [Fact]
        public void BuscarFechaServidorDevuelveLaFechaDelServidor()
        {
            Ingresar();
            // Client and server share the machine clock, so a one-minute margin on each side is
            // enough.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void GenericEnviaDBNullComoTextoVacio()
        {
            Ingresar();
            Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
            // The first element is the session's company, which is null because AsignaEmpresa was
            // not called. The rest is what the service received, so DBNull must arrive as a
            // one-element array holding an empty string, and the result 1 is that array's length.
            Assert.Equal(new object[] { null, "" }, (object[])datos);
        }

        [Fact]
        public void OperacionesDeLaSesion()
        {
            Ingresar();
            cliente.AsignaEmpresa(new object[] { "01" });
            cliente.Generic(new object[] { "a" }, out datos);
            // The company is kept by the per-session service instance.
            Assert.Equal(new object[] { "01", "a" }, (object[])datos);
            cliente.ActualizarSalidas("NMHTRBA");
            cliente.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "-x", "A", "usuario", out datos);
            // Each program name is joined to the parameters by a space, so P1 with -x gives P1 -x.
            Assert.Equal(new object[] { "P1 -x", "P2 -x" }, (object[])datos);
            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQLDevuelveLaRespuesta()
        {
            Ingresar();
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void OperacionesMidas()
        {
            Ingresar();
            int cantidad;
            object parametros = DBNull.Value;
            // The service returns null here, and the client is expected to hand that back as
            // DBNull. The delta is stored under the provider name and read back with a count of 1.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("dspAplicar", new byte[] { 1, 2 }, -1, out cantidad, ref duenio));
            Assert.Equal(0, cantidad);
            Assert.Equal(new byte[] { 1, 2 }, cliente.AS_GetRecords("dspAplicar", -1, out cantidad, 0, null, ref parametros, ref duenio));
            Assert.Equal(1, cantidad);
            Assert.Equal("", parametros);
            cliente.AS_Execute("dspEjecutar", "DELETE", ref parametros, ref duenio);
            // AS_Execute stored the command text under its provider, so reading that provider
            // returns it.
            Assert.Equal("DELETE", cliente.AS_GetRecords("dspEjecutar", -1, out cantidad, 0, "", ref parametros, ref duenio));
            Assert.Contains("dspEjecutar", ((string)cliente.AS_GetProviderNames()).Split(';'));
            // The service answers with the length of the array it receives.
            Assert.Equal(1, cliente.AS_DataRequest("dspAplicar", DBNull.Value));
            Assert.Equal("fila", cliente.AS_RowRequest("dspAplicar", "fila", 1, ref duenio));
            Assert.Equal("dspAplicar", cliente.AS_GetParams("dspAplicar", ref duenio));
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            COMException ex = Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            // The fault's message must come through unchanged in the COMException.
            Assert.Equal("Debe iniciar sesión", ex.Message);
        }

        [Fact]
        public void ReconectaEIngresaDeNuevoTrasReiniciarElServidor()
        {
            Ingresar();
            object parametros = ""; int cantidad;
            cliente.AS_Execute("dspReinicio", "UPDATE", ref parametros, ref duenio);
            host.Close();
            host = KNmHtrbaWCF.KNmHtrbaWCF.AbrirServidor(puerto, "usuario", "clave");
            // The new host has no session, so this read succeeds only if the client reconnects and
            // logs in again by itself.
            Assert.Equal("UPDATE", cliente.AS_GetRecords("dspReinicio", -1, out cantidad, 0, "", ref parametros, ref duenio));
            host.Close();
            host = KNmHtrbaWCF.KNmHtrbaWCF.AbrirServidor(puerto, "usuario", "clave");
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 2" }, (object[])datos);
        }

        [Fact]
        public void SinServidorProgramLoginDevuelveElError()
        {
            Ingresar();
            host.Close();
            // With the host closed, the login is expected to return 0 and report the failure only
            // through a non-empty error text.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "usuario", "clave" }, out datos, out error));
            Assert.NotEmpty(error);
        }
    }
}
