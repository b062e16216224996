/*
 * Runs KEd3plcc against the in-process test server, which the constructor starts on a free
 * loopback port before each test and Dispose aborts after it, as xUnit makes a new instance per
 * test. Conectar gives a logged-in client, and ReiniciarServidor drops every session on the same
 * address so the tests can see what each kind of call does next. The fields datos, error, cuenta,
 * owner and parametros carry out and ref results between calls within a test.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using Xunit;

namespace KEd3plccBD.Tests
{
    /// <summary>
    /// Usa KEd3plcc como el cliente MIDAS, contra el servidor Kactus de prueba en un puerto libre.
    /// </summary>
    public class KEd3plccTests : IDisposable
    {
        private const string Servicio = "KEd3plccWCF";
        private readonly string servidor;
        private ServiceHost host;
        private object datos;
        private string error;
        private int cuenta;
        private object owner;
        private object parametros = DBNull.Value;

        public KEd3plccTests()
        {
            // Binding port 0 makes the system pick a free port; the listener is stopped right away
            // so the WCF host can take that port.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            servidor = "localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KEd3plccWCF.KEd3plccWCF.Abrir(servidor, Servicio);
        }

        public void Dispose()
        {
            // Abort closes the host at once without waiting for open sessions to end.
            host.Abort();
        }

        private KEd3plcc Conectar()
        {
            var kactus = new KEd3plcc();
            kactus.Set_Appserver(servidor, Servicio);
            // The test server refuses every call except ProgramLogin and BuscarFechaServidor until
            // the session has logged in, so each test starts here.
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
            return kactus;
        }

        /// <summary>
        /// El servidor cierra todas las sesiones y vuelve a abrir en la misma dirección.
        /// </summary>
        private void ReiniciarServidor()
        {
            // Sessions start unlogged on the new host, but the test server's packet store is
            // static and keeps its contents.
            host.Abort();
            host = KEd3plccWCF.KEd3plccWCF.Abrir(servidor, Servicio);
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaUsuarioVacio()
        {
            Conectar();
            var kactus = new KEd3plcc();
            kactus.Set_Appserver(servidor, Servicio);
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "", "clave" }, out datos, out error));
            Assert.Equal("Debe ingresar el usuario", error);
            kactus = Conectar();
            // This client logged in before the restart; its new login is expected to give 1 with a
            // message rather than throw.
            ReiniciarServidor();
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void LecturasMidas_DevuelvenLoQueSeEnvio()
        {
            IAppServer midas = Conectar();
            var paquete = new byte[] { 1, 2, 3 };
            midas.AS_ApplyUpdates("dspLectura", paquete, 0, out cuenta, ref owner);
            Assert.Equal(paquete, midas.AS_GetRecords("dspLectura", -1, out cuenta, 0, null, ref parametros, ref owner));
            // The ref argument went in as DBNull.Value and is expected back as an empty string.
            Assert.Equal("", parametros);
            // Contains rather than Equal, since the static store also holds providers left by
            // other tests.
            Assert.Contains("dspLectura", (string)midas.AS_GetProviderNames());
            Assert.Equal("dspLectura", midas.AS_GetParams("dspLectura", ref owner));
            Assert.Equal("fila", midas.AS_RowRequest("dspLectura", "fila", 1, ref owner));
            // The test server joins Data with commas, so "a" and 7 give "a,7"; DBNull.Value on the
            // next line is expected to give an empty string.
            Assert.Equal("a,7", midas.AS_DataRequest("dspLectura", new object[] { "a", 7 }));
            Assert.Equal("", midas.AS_DataRequest("dspLectura", DBNull.Value));
        }

        [Fact]
        public void EscriturasMidas_LleganAlServidor()
        {
            IAppServer midas = Conectar();
            // The test server returns null here, which is expected to reach the caller as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("dspEscritura", new byte[] { 4 }, 0, out cuenta, ref owner));
            Assert.Equal(0, cuenta);
            parametros = "activo";
            midas.AS_Execute("dspEscritura", "DELETE FROM empleados", ref parametros, ref owner);
            // The test server puts the command text into OwnerData, which comes back in owner.
            Assert.Equal("DELETE FROM empleados", owner);
        }

        [Fact]
        public void LlamadasKEd3plcc_DevuelvenLoQueHizoElServidor()
        {
            var kactus = Conectar();
            Assert.Equal(0, kactus.Generic(new object[] { "g", 1 }, out datos));
            Assert.Equal(new object[] { "g", 1 }, datos);
            // DBNull.Value as input is expected back as a one-element array holding an empty
            // string.
            Assert.Equal(0, kactus.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
            var antes = DateTime.Now;
            // Server and test share a process and clock, so the server time is expected to fall
            // between the two readings.
            Assert.InRange(kactus.BuscarFechaServidor(), antes, DateTime.Now);
            kactus.ActualizarSalidas("NOM001");
            kactus.BuscarPathProgramaArreglo(new object[] { "NOM001" }, "p", "A", "ana", out datos);
            Assert.Equal(new object[] { "NOM001", "p", "A", "ana" }, datos);
            // The test server returns the array's length: two elements give 2.
            Assert.Equal(2, kactus.GenerarRMT(new object[] { "RMT", 12 }));
            kactus.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1" }, datos);
            Assert.Equal(0, kactus.Procesar(new object[] { "nomina" }, out datos, out error));
            Assert.Equal(new object[] { "nomina" }, datos);
            Assert.Equal(0, kactus.Progreso(new object[] { "avance" }, out datos, out error));
            Assert.Equal(new object[] { "avance" }, datos);
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMException()
        {
            IAppServer midas = Conectar();
            var ex = Assert.Throws<COMException>(() => midas.AS_GetRecords("dspNoExiste", -1, out cuenta, 0, "", ref parametros, ref owner));
            // The fault text thrown by the server is expected inside the COMException message.
            Assert.Contains("Proveedor desconocido: dspNoExiste", ex.Message);
        }

        [Fact]
        public void SesionCaida_ReingresaOAvisa()
        {
            // After a restart the calls differ: AS_GetRecords, EjecutarSQL and Progreso return
            // normally, Generic throws COMException with a timeout message, and Procesar returns 1
            // with an error.
            var kactus = Conectar();
            kactus.AS_ApplyUpdates("dspSesion", new byte[] { 9 }, 0, out cuenta, ref owner);
            ReiniciarServidor();
            // The packet stored before the restart still comes back, because the static store kept
            // it.
            Assert.Equal(new byte[] { 9 }, kactus.AS_GetRecords("dspSesion", -1, out cuenta, 0, "", ref parametros, ref owner));

            kactus = Conectar();
            ReiniciarServidor();
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));

            kactus = Conectar();
            ReiniciarServidor();
            Assert.Equal(0, kactus.Progreso(new object[] { "avance" }, out datos, out error));

            kactus = Conectar();
            ReiniciarServidor();
            var ex = Assert.Throws<COMException>(() => kactus.Generic(new object[] { "g" }, out datos));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);

            kactus = Conectar();
            ReiniciarServidor();
            Assert.Equal(1, kactus.Procesar(new object[] { "nomina" }, out datos, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void SinCanal_LanzaCOMException()
        {
            var kactus = new KEd3plcc();
            // A client whose Set_Appserver was never called, or one already disposed, is expected
            // to throw COMException on a call.
            Assert.Throws<COMException>(() => kactus.Generic(new object[] { "g" }, out datos));
            kactus = Conectar();
            kactus.Dispose();
            Assert.Throws<COMException>(() => kactus.Generic(new object[] { "g" }, out datos));
        }
    }
}
