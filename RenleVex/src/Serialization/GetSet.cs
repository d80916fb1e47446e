/*
 * Abstract accessor for one member, pairing its reflection metadata and default value with untyped
 * Get and Set.
 */
using System.Reflection;

namespace RenleVex.Serialization
{
    public abstract class GetSet
    {
        public PropertyInfo Info;
        public string Name;
        public FieldInfo FieldInfo;
        public object Vanilla;
        public bool CollectionType;
        public abstract object Get(object item);
        public abstract void Set(object item, object value);
    }
}
