/*
 * Lists the public static fields of ClientRequest, then hashes a fixed text, serializes the
 * resulting HashValues into memory and reads it back.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using TORTEZA.SysMessagingItems;

namespace SysMessagingItemsExample
{
    /// <summary>
    /// Prints the command names a client sends, then carries a HashValues with a SHA256 value
    /// through serialization and back.
    /// </summary>
    class Program
    {
        static void Main()
        {
            Console.WriteLine("Commands a client sends:");
            foreach (FieldInfo field in typeof(ClientRequest).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // The fields are static, so GetValue takes null in place of an instance.
                Console.WriteLine("  " + field.Name + " = " + field.GetValue(null));
            }

            HashValues values = new HashValues();
            using (SHA256 sha = SHA256.Create())
            {
                // This gives the 32-byte hash as 64 uppercase hex characters once the dashes are
                // removed.
                values.SHA256 = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes("Hello, mailbox"))).Replace("-", "");
            }
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, values);
                Console.WriteLine("HashValues serialized to " + stream.Length + " bytes, SHA256 " + values.SHA256);
                // The stream must be rewound, or Deserialize would start reading at the end.
                stream.Position = 0;
                HashValues back = (HashValues)formatter.Deserialize(stream);
                Console.WriteLine("HashValues read back, SHA256 " + back.SHA256);
            }
        }
    }
}
