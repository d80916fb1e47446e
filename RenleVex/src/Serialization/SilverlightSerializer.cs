using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace RenleVex.Serialization
{
    /// <summary>
    /// Fields and properties marked with it are neither written nor read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DoNotSerialize : Attribute
    {
    }

    /// <summary>
    /// One member of an object and its value, as GetWritableAttributes collects them.
    /// </summary>
    public class Entry
    {
        public PropertyInfo PropertyInfo;
        public FieldInfo FieldInfo;
        public bool MustHaveName;
        public object Value;
    }

    /// <summary>
    /// Writes each value as its type's assembly-qualified name (empty for null) and then its data:
    /// strings and primitives as invariant text, arrays and lists as a count and their items, and
    /// any other object as a count of name and value pairs for the members that differ from those
    /// of a new instance. Reading builds each object through its empty constructor and fills it.
    /// </summary>
    public static class SilverlightSerializer
    {
        /// <summary>
        /// Modes that choose the accessor slot in GetWritableAttributes; both stay off here.
        /// </summary>
        public static bool IsChecksum;
        public static bool IgnoreIds;

        public static void Serialize(object item, Stream output)
        {
            using (var writer = new BinaryWriter(output, Encoding.UTF8, true))
            {
                Write(writer, item);
            }
        }

        public static object Deserialize(Stream input)
        {
            using (var reader = new BinaryReader(input, Encoding.UTF8, true))
            {
                return Read(reader);
            }
        }

        public static object CreateObject(Type type)
        {
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Public instance properties with a public getter and setter and no index.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetPropertyInfo(RuntimeTypeHandle type)
        {
            return Type.GetTypeFromHandle(type).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(DoNotSerialize), true));
        }

        public static IEnumerable<FieldInfo> GetFieldInfo(RuntimeTypeHandle type)
        {
            return Type.GetTypeFromHandle(type).GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => !f.IsDefined(typeof(DoNotSerialize), true));
        }

        private static void Write(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write(string.Empty);
                return;
            }

            var type = value.GetType();
            writer.Write(type.AssemblyQualifiedName);
            if (value is string || type.IsPrimitive)
            {
                writer.Write(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IList)
            {
                var list = (IList)value;
                writer.Write(list.Count);
                foreach (var item in list)
                {
                    Write(writer, item);
                }
            }
            else
            {
                var entries = GetWritableAttributes.GetProperties(value).Concat(GetWritableAttributes.GetFields(value)).ToArray();
                writer.Write(entries.Length);
                foreach (var entry in entries)
                {
                    writer.Write(entry.PropertyInfo != null ? entry.PropertyInfo.Name : entry.FieldInfo.Name);
                    Write(writer, entry.Value);
                }
            }
        }

        private static object Read(BinaryReader reader)
        {
            var typeName = reader.ReadString();
            if (typeName.Length == 0)
            {
                return null;
            }

            var type = Type.GetType(typeName, true);
            if (type == typeof(string) || type.IsPrimitive)
            {
                return Convert.ChangeType(reader.ReadString(), type, CultureInfo.InvariantCulture);
            }

            var count = reader.ReadInt32();
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), count);
                for (var i = 0; i < count; i++)
                {
                    array.SetValue(Read(reader), i);
                }
                return array;
            }

            var item = CreateObject(type);
            var list = item as IList;
            for (var i = 0; i < count; i++)
            {
                if (list != null)
                {
                    list.Add(Read(reader));
                    continue;
                }

                var name = reader.ReadString();
                var value = Read(reader);
                var property = type.GetProperty(name);
                if (property != null)
                {
                    property.SetValue(item, value);
                }
                else
                {
                    type.GetField(name).SetValue(item, value);
                }
            }
            return item;
        }
    }
}
