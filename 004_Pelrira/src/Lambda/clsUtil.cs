using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Pelrira.Util;

namespace Trads.Lambda
{
    /// <summary>
    /// Helpers of the client framework: SQL literal escaping and the binary packets exchanged with the
    /// application server.
    /// </summary>
    internal static class clsUtil
    {
        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL literal: each ' becomes ''. Null gives "".
        /// </summary>
        internal static string xSanitizeSQL(string Value)
        {
            if (Value == null) return "";
            return Value.Replace("'", "''");
        }

        internal static byte[] xSerialize(object Value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, Value);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads a packet back; this assembly's types are bound whatever assembly version wrote them.
        /// </summary>
        internal static object xDeserialize(byte[] Bytes)
        {
            using (MemoryStream ms = new MemoryStream(Bytes))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new VersionConfigToNamespaceAssemblyObjectBinder();
                return bf.Deserialize(ms);
            }
        }
    }
}
