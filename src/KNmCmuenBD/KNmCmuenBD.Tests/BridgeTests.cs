/*
 * Runs the KNmCmuen bridge against a net.tcp host and checks two things: the values each call
 * returns, and how faults and lost sessions reach the caller. ServerTestBase picks a free loopback
 * port and starts the host before each test, and xUnit calls Dispose after each test to abort it.
 * Connect only points a bridge at that port, while LogIn also runs ProgramLogin, which the
 * server's CheckLogin requires before any other call. CallTests follow values through one session,
 * and ErrorPathTests drop or restart the host mid-session.
 */
namespace KNmCmuenBD.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Text;

    using Xunit;

    /// <summary>Starts the stand-in application server on a free loopback port; the bridge is joined as the host joins it.</summary>
    public abstract class ServerTestBase : IDisposable
    {
        protected readonly int Port;
        protected ServiceHost Host;

        protected ServerTestBase()
        {
            // Port 0 makes the OS choose a free port, and stopping the listener at once frees it
            // so the ServiceHost can bind the same number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Host is not readonly because ErrorPathTests.RestartHost replaces it on the same
            // Port.
            Host = KNmCmuenWCF.Program.Start(Port);
        }

        protected KNmCmuen Connect()
        {
            var bridge = new KNmCmuen();
            // Only the address is set here, with no login, so every call except ProgramLogin gets
            // the server's CheckLogin fault.
            bridge.Set_Appserver("localhost", Port.ToString());
            return bridge;
        }

        protected KNmCmuen LogIn()
        {
            KNmCmuen bridge = Connect();
            object dataOut;
            string error;
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            return bridge;
        }

        public void Dispose()
        {
            // Abort tears the host down without waiting for open sessions, so a bridge left
            // connected cannot hold up the end of the test.
            Host.Abort();
        }
    }

    public class CallTests : ServerTestBase
    {
        [Fact]
        public void ProgramLogin_ReturnsServerDataOrErrorText()
        {
            KNmCmuen bridge = Connect();
            object dataOut;
            string error;
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);

            // A fresh bridge keeps the failing login on its own session; an empty password gives
            // code 1 and the server's text in error, with no exception.
            Assert.Equal(1, Connect().ProgramLogin(new object[] { "ana", string.Empty }, out dataOut, out error));
            Assert.Equal("Usuario o clave vacios", error);
        }

        [Fact]
        public void AS_ApplyUpdates_ThenAS_GetRecordsAndAS_GetProviderNames_ReturnThePacket()
        {
            KNmCmuen bridge = LogIn();
            object ownerData = null;
            int errorCount, recsOut;
            byte[] packet = Encoding.UTF8.GetBytes("packet");
            // The server returns null here, but the test expects DBNull.Value from the bridge.
            Assert.Equal(DBNull.Value, bridge.AS_ApplyUpdates("Clientes", packet, -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            // A second provider gives AS_GetProviderNames two names to join, in the order they
            // were stored.
            bridge.AS_ApplyUpdates("Pedidos", Encoding.UTF8.GetBytes("other"), -1, out errorCount, ref ownerData);

            object parameters = DBNull.Value;
            Assert.Equal(packet, (byte[])bridge.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            // parameters goes in as DBNull.Value and is expected back through ref as string.Empty.
            Assert.Equal(string.Empty, parameters);
            Assert.Equal("Clientes,Pedidos", bridge.AS_GetProviderNames());
        }

        [Fact]
        public void AS_Execute_ThenAS_GetParams_ReturnsTheCommand()
        {
            KNmCmuen bridge = LogIn();
            object ownerData = null, parameters = "p";
            bridge.AS_Execute("Clientes", "select * from clientes", ref parameters, ref ownerData);
            // AS_GetParams gives back the command text that AS_Execute saved for the same
            // provider, not the parameters.
            Assert.Equal("select * from clientes", bridge.AS_GetParams("Clientes", ref ownerData));
        }

        [Fact]
        public void AS_RowRequestAndAS_DataRequest_ReturnTheirInput()
        {
            KNmCmuen bridge = LogIn();
            object ownerData = null;
            Assert.Equal("fila", bridge.AS_RowRequest("Clientes", "fila", 1, ref ownerData));
            Assert.Equal(string.Empty, bridge.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Equal("a,b", bridge.AS_DataRequest("Clientes", new object[] { "a", "b" }));
        }

        [Fact]
        public void Generic_SendsItsInput_AndDBNullAsOneEmptyString()
        {
            KNmCmuen bridge = LogIn();
            object dataOut;
            Assert.Equal(2, bridge.Generic(new object[] { "x", "y" }, out dataOut));
            Assert.Equal(new object[] { "x", "y" }, (object[])dataOut);
            // DBNull.Value is expected to reach the server as one empty string, so the count is 1,
            // not 0.
            Assert.Equal(1, bridge.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { string.Empty }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersClock()
        {
            // The one-minute window either side allows for the round trip between the test and a
            // host running in the same process.
            Assert.InRange(LogIn().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AsignaEmpresa_SetsTheCompanyThatEjecutarSQLProcesarBMOAndBuscarPathProgramaArregloUse()
        {
            KNmCmuen bridge = LogIn();
            object dataOut;
            string error;
            // The company stays in the server session: EjecutarSQL and ProcesarBMO put it first in
            // dataOut, and BuscarPathProgramaArreglo builds company/type/user/program.exe from it.
            bridge.AsignaEmpresa(new object[] { "ACME" });
            Assert.Equal(0, bridge.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "ACME", "select 1" }, (object[])dataOut);
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { string.Empty }, out dataOut, out error));
            Assert.Equal("La sentencia SQL esta vacia", error);

            Assert.Equal(0, bridge.ProcesarBMO(new object[] { "bmo" }, out dataOut, out error));
            Assert.Equal(new object[] { "ACME", "bmo" }, (object[])dataOut);

            bridge.BuscarPathProgramaArreglo(new object[] { "KNmCmuen" }, string.Empty, "A", "ana", out dataOut);
            Assert.Equal(new object[] { "ACME/A/ana/KNmCmuen.exe" }, (object[])dataOut);
        }

        [Fact]
        public void ActualizarSalidas_IsReportedByProgreso_AndGenerarRMTCountsItsInput()
        {
            KNmCmuen bridge = LogIn();
            object dataOut;
            string error;
            // progreso returns how many codes ActualizarSalidas recorded and appends those codes
            // after its own input.
            bridge.ActualizarSalidas("NM001");
            Assert.Equal(1, bridge.progreso(new object[] { "p" }, out dataOut, out error));
            Assert.Equal(new object[] { "p", "NM001" }, (object[])dataOut);
            Assert.Equal(3, bridge.GenerarRMT(new object[] { 1, 2, 3 }));
        }
    }

    public class ErrorPathTests : ServerTestBase
    {
        [Fact]
        public void ServerFault_ComesBackAsComExceptionWithItsMessage()
        {
            object dataOut;
            // The server's FaultException from CheckLogin is expected as a COMException whose
            // message still names ProgramLogin.
            var ex = Assert.Throws<COMException>(() => Connect().Generic(new object[] { "x" }, out dataOut));
            Assert.Contains("ProgramLogin", ex.Message);
        }

        [Fact]
        public void LostSession_ReconnectsAndLogsInAgain_WhereTheMethodRetries()
        {
            KNmCmuen bridge = LogIn();
            object dataOut, ownerData = null, parameters = DBNull.Value;
            string error;
            int errorCount, recsOut;

            // Mono reports the lost session as a timeout: a write is then not sent a second time, the next call runs.
            RestartHost();
            // The first call after the restart throws, and the next one succeeds on the same
            // bridge, so the bridge must have reconnected and logged in again between them.
            Assert.Throws<COMException>(() => bridge.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(0, bridge.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            RestartHost();
            Assert.Throws<COMException>(() => bridge.AS_ApplyUpdates("Clientes", new byte[] { 1 }, -1, out errorCount, ref ownerData));
            // The new session has no stored packet, so null comes back, and nothing stored before
            // a restart survives it.
            Assert.Null(bridge.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            RestartHost();
            // As the first call after a restart, AS_GetRecords is expected to return null with
            // recsOut 0 rather than throw, so it is retried after reconnecting.
            Assert.Null(bridge.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(0, recsOut);

            RestartHost();
            // GenerarRMT throws even as the first call after a restart, so it is not among the
            // retried methods.
            Assert.Throws<COMException>(() => bridge.GenerarRMT(new object[] { 1 }));
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            KNmCmuen bridge = LogIn();
            bridge.Dispose();
            Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
        }

        private void RestartHost()
        {
            // The new host on the same port starts each session with empty state, so the bridge
            // has to log in again.
            Host.Abort();
            Host = KNmCmuenWCF.Program.Start(Port);
        }
    }
}
