using PostSharp;
using PostSharp.Aspects;
using PostSharp.Extensibility;

using System;
using System.IO;
using System.Linq;            // g enumerableExtensions
using System.Runtime.Serialization; //G serialize
using System.Runtime.Serialization.Formatters.Binary; // g binary serializer


namespace BRISANEX.Base.Helpers
{
    public static class ObjectCopier
    {
        /// <summary>
        /// Cllone a object.
        /// </summary>
        /// <typeparam name="T">The type of object being copied.</typeparam>
        /// <param name="source">The object instance to copy.</param>
        /// <returns>The copied object.</returns>
        public static T Clone<T>(this T source)
        {
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }
            // Nếu object source rỗng thì trả về default
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
