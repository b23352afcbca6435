/*
 * Saves an object graph to a file with BinaryFormatter and reads it back. Neither method throws:
 * each prints the stack trace and signals failure through its return value, 1 or 0 for the writer
 * and the object or null for the reader. The nested binder is attached only when reading, so a
 * write accepts any serializable graph, but a read rejects every type outside its list.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;

namespace TelleTra.Logic
{
    public class BinaryFormating
    {

        /// <summary>
        /// Serializes any object as binary.
        /// </summary>
        /// <param name="obj">object to be serialized</param>
        /// <param name="strFileName">File Name with Path</param>
        public int BinaryFormatingSerializing(object obj, string strFileName)
        {
            try
            {
                // FileMode.Create truncates an existing file first, so an exception during
                // Serialize can leave a partial file behind while the method returns 0.
                using (Stream stream = new FileStream(strFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    var bformatter = new BinaryFormatter();
                    bformatter.Serialize(stream, obj);                   
                }
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return 0;
            }
        }

        /// <param name="strFileName">File Name with Path</param>
        public object BinaryFormattingDeserializing(string strFileName)
        {
            try
            {
                using (Stream stream = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    // Each type name in the stream passes through RestrictedBinder.BindToType. A
                    // rejected type raises SerializationException, which the catch turns into
                    // null.
                    var objObject = new BinaryFormatter { Binder = new RestrictedBinder() }.Deserialize(stream);
                    return objObject;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return null;
            }
        }

        private sealed class RestrictedBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                // Allowed types are those from this assembly or from an assembly named
                // DialogueLibrary, primitives, string, System.Collections.Generic types from the
                // core library, and System.Collections.ObjectModel types from Uri's assembly. A
                // name that does not resolve gives null and reaches the throw.
                if (type != null && (type.Assembly == typeof(BinaryFormating).Assembly || type.Assembly.GetName().Name == "DialogueLibrary"
                    || type.IsPrimitive || type == typeof(string)
                    || (type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic")
                    || (type.Assembly == typeof(System.Uri).Assembly && type.Namespace == "System.Collections.ObjectModel")))
                {
                    return type;
                }
                throw new SerializationException("Type not allowed: " + typeName);
            }
        }
    }
}
