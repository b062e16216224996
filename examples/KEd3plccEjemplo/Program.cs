// Does the COM host's part: creates KEd3plcc, connects it, logs in and calls each job once.
// Usage: mono KEd3plccEjemplo.exe localhost:PUERTO SERVICIO USUARIO CLAVE
using System;
using System.Text;
using KEd3plccBD;
using Midas;

namespace KEd3plccEjemplo
{
    class Program
    {
        /// <summary>
        /// Turns a call's result into printable text: DBNull becomes the word DBNull, a byte array
        /// is decoded as UTF-8, an object array is joined with commas inside brackets, and anything
        /// else goes through Convert.ToString, which gives an empty string for null.
        /// </summary>
        static string Texto(object valor)
        {
            if (valor is DBNull)
                return "DBNull";
            if (valor is byte[])
                return Encoding.UTF8.GetString((byte[])valor);
            if (valor is object[])
                return "[" + string.Join(", ", (object[])valor) + "]";
            return Convert.ToString(valor);
        }

        /// <summary>
        /// Needs four arguments (server as host:port, service, user and password), or indexing args
        /// throws; returns 1 when login fails and 0 after all the calls.
        /// </summary>
        static int Main(string[] args)
        {
            var kactus = new KEd3plcc();
            IKEd3plcc servidor = kactus;
            // Both variables refer to the same object, so the AS_* calls below run on the
            // connection set up through servidor.
            IAppServer midas = kactus;

            // Set_Appserver has to come first; the tests expect a call on an object without it to
            // throw COMException.
            servidor.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // The login array is user then password; a result of 1 means refused, with the reason
            // in error.
            if (servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine("ProgramLogin: " + error);
                return 1;
            }
            Console.WriteLine("ProgramLogin: 0 " + Texto(datos));

            int cuenta;
            object owner = null;
            object parametros = DBNull.Value;
            // The packet is UTF-8 text so Texto prints it readably when AS_GetRecords hands it
            // back; AS_ApplyUpdates runs first because the test server only returns packets it has
            // stored and faults on an unknown provider.
            var paquete = Encoding.UTF8.GetBytes("Empleados de " + args[2]);
            Console.WriteLine("AS_ApplyUpdates: " + Texto(midas.AS_ApplyUpdates("dspEmpleados", paquete, 0, out cuenta, ref owner)) + ", errores " + cuenta);
            Console.WriteLine("AS_GetProviderNames: " + Texto(midas.AS_GetProviderNames()));
            Console.WriteLine("AS_GetRecords: " + Texto(midas.AS_GetRecords("dspEmpleados", -1, out cuenta, 0, null, ref parametros, ref owner)));
            Console.WriteLine("AS_GetParams: " + Texto(midas.AS_GetParams("dspEmpleados", ref owner)));
            Console.WriteLine("AS_RowRequest: " + Texto(midas.AS_RowRequest("dspEmpleados", "fila 1", 1, ref owner)));
            Console.WriteLine("AS_DataRequest: " + Texto(midas.AS_DataRequest("dspEmpleados", new object[] { "consulta", 7 })));
            parametros = "activo";
            midas.AS_Execute("dspEmpleados", "UPDATE empleados SET activo = 1", ref parametros, ref owner);
            // AS_Execute returns nothing; the test server answers by putting the command text into
            // owner, so this prints the SQL statement.
            Console.WriteLine("AS_Execute: " + Texto(owner));

            Console.WriteLine("Generic: " + servidor.Generic(new object[] { "generico", args[2] }, out datos) + " " + Texto(datos));
            Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());
            servidor.ActualizarSalidas("NOM001");
            Console.WriteLine("ActualizarSalidas: NOM001");
            servidor.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "param", "A", args[2], out datos);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(datos));
            Console.WriteLine("GenerarRMT: " + servidor.GenerarRMT(new object[] { "RMT", 2026, 12 }));
            servidor.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("AsignaEmpresa: EMP01");
            Console.WriteLine("EjecutarSQL: " + servidor.EjecutarSQL(new object[] { "SELECT * FROM empleados" }, out datos, out error) + " " + Texto(datos));
            Console.WriteLine("Procesar: " + servidor.Procesar(new object[] { "nomina", 1 }, out datos, out error) + " " + Texto(datos));
            Console.WriteLine("Progreso: " + servidor.Progreso(new object[] { "nomina" }, out datos, out error) + " " + Texto(datos));

            // After Dispose the object takes no more calls; the tests expect COMException from one
            // made later.
            kactus.Dispose();
            return 0;
        }
    }
}
