// Does the Delphi host's part: creates KNmCmuen, points it at the application server, logs in,
// and makes a few calls as the host would. Usage: mono Example.exe host port user password [company]
namespace Example
{
    using System;
    using System.Text;

    using KNmCmuenBD;

    public static class Program
    {
        public static void Main(string[] args)
        {
            var bridge = new KNmCmuen();
            bridge.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // Only code 0 means logged in. Any other code leaves the reason in error, and the
            // calls below are skipped.
            int code = bridge.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: {0} {1}", code, error);
            if (code == 0)
            {
                // Without a fifth argument, an empty string is sent as the company.
                bridge.AsignaEmpresa(new object[] { args.Length > 4 ? args[4] : string.Empty });
                Console.WriteLine("BuscarFechaServidor: {0}", bridge.BuscarFechaServidor());

                int errorCount, recsOut;
                // ownerData and parameters are passed by ref, so one variable serves both AS_
                // calls.
                object ownerData = null, parameters = DBNull.Value;
                bridge.AS_ApplyUpdates("Example", Encoding.UTF8.GetBytes("packet from " + args[2]), -1, out errorCount, ref ownerData);
                var records = (byte[])bridge.AS_GetRecords("Example", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: {0} record(s): {1}", recsOut, Encoding.UTF8.GetString(records));
            }
            // After Dispose the channel is closed, so any further call on bridge throws
            // COMException.
            bridge.Dispose();
        }
    }
}
