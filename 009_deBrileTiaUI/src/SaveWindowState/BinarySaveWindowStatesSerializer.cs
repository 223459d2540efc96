using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace de.BrileTia.UI.SaveWindowState
{
    /// <summary>
    /// Uses binary serialization to serialize and deserialze the <see cref=" StateObject"/>. Typically files created with this serializer are very small.
    /// </summary>
    public sealed class BinarySaveWindowStatesSerializer : ISaveWindowStatesSerializer
    {
        public string FileExtension => ".dat";

        public StateObject Deserialize(Stream stream)
        {
            var formatter = new BinaryFormatter { Binder = new StateTypesBinder() };
            return (StateObject)formatter.Deserialize(stream);
        }

        public void Serialize(Stream stream, StateObject states)
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, states);
        }

        /// <summary>
        /// Binds only the types a window-state file holds: the program's own (of this library and the assemblies
        /// built on it) and plain values, with lists and arrays of them; any other type is refused.
        /// </summary>
        private sealed class StateTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsAllowed(type))
                    throw new SerializationException("The type " + type.FullName + " is not allowed in a window-state file.");
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                var own = typeof(StateObject).Assembly;
                if (type.Assembly == own || type.Assembly.GetReferencedAssemblies().Any(name => name.Name == own.GetName().Name))
                    return true;
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                    return (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Nullable<>)) && type.GetGenericArguments().All(IsAllowed);
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime);
            }
        }
    }
}
