/*
 * Typed getter and setter for one property or field of T, exposed through the untyped GetSet
 * calls.
 */
using System;
using System.Reflection;

namespace RenleVex.Serialization
{
    /// <summary>
    ///     Delegate struct to run setters and getters on an object directly
    /// </summary>
    /// <typeparam name="T"> </typeparam>
    /// <typeparam name="TR"> </typeparam>
    public class GetSetGeneric<T, TR> : GetSet
    {
        /// <summary>
        /// For properties this is an open-instance delegate bound to the getter. For fields it
        /// wraps FieldInfo.GetValue.
        /// </summary>
        private readonly GetValue _get;
        private readonly SetValue _set;

        public GetSetGeneric(PropertyInfo info)
        {
            Name = info.Name;
            Info = info;

            // The lookup ignores case. Strings implement IEnumerable, so string members are also
            // flagged.
            CollectionType = Info.PropertyType.GetInterface("IEnumerable", true) != null;

            var getProp = info.GetGetMethod();
            var setProp = info.GetSetMethod();

            _get = (GetValue) Delegate.CreateDelegate(typeof(GetValue), getProp);

            // GetSetMethod returns only a public setter. Without one, _set stays null and Set
            // cannot be used.
            if (setProp != null)
                _set = (SetValue) Delegate.CreateDelegate(typeof(SetValue), setProp);
        }

        public GetSetGeneric(FieldInfo info)
        {
            Name = info.Name;
            FieldInfo = info;

            _get = GetFieldValue;
            _set = SetFieldValue;

            CollectionType = FieldInfo.FieldType.GetInterface("IEnumerable", true) != null;

        }

        /// <summary>
        /// Looks for a public property named name first and falls back to a public field with that
        /// name. The name must match one of the two.
        /// </summary>
        public GetSetGeneric(string name)
        {
            Name = name;

            var prop = typeof(T).GetProperty(name);

            if (prop == null)
            {
                FieldInfo = typeof(T).GetField(Name);

                _get = GetFieldValue;
                _set = SetFieldValue;

                CollectionType = FieldInfo.FieldType.GetInterface("IEnumerable", true) != null;
                return;
            }

            Info = prop;

            CollectionType = Info.PropertyType.GetInterface("IEnumerable", true) != null;

            var getProp = prop.GetGetMethod();
            var setProp = prop.GetSetMethod();

            _get = (GetValue) Delegate.CreateDelegate(typeof(GetValue), getProp);

            if (setProp != null)
                _set = (SetValue) Delegate.CreateDelegate(typeof(SetValue), setProp);
        }

        private TR GetFieldValue(T obj)
        {
            return (TR) FieldInfo.GetValue(obj);
        }

        private void SetFieldValue(T obj, TR value)
        {
            FieldInfo.SetValue(obj, value);
        }

        public override object Get(object item)
        {
            // Throws InvalidCastException if item is not a T.
            return _get((T) item);
        }

        public override void Set(object item, object value)
        {
            // Both item and value are cast, so value must be a TR, or null when TR is a reference
            // type.
            _set((T) item, (TR) value);
        }

        public delegate TR GetValue(T obj);

        public delegate void SetValue(T obj, TR value);
    }
}
