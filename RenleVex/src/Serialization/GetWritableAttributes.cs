/*
 * Lists the properties and fields of an object that hold meaningful values, meaning values that
 * are not null, not empty collections and not equal to the default instance's value. Accessors are
 * built once per type and serializer mode and cached under a lock. Each accessor stores the value
 * its member has on a default instance of the type, and GetProperties and GetFields skip any
 * member whose current value equals it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RenleVex.Serialization
{
    public class GetWritableAttributes
    {
        /// <summary>
        /// Keyed by type. Each entry holds three slots, one per serializer mode, and each slot
        /// holds property accessors at index 0 and field accessors at index 1.
        /// </summary>
        private static readonly Dictionary<RuntimeTypeHandle, GetSet[][][]> PropertyAccess = new Dictionary<RuntimeTypeHandle, GetSet[][][]>();
        /// <summary>
        /// Holds one default instance per type, used to read each member's default value.
        /// </summary>
        private static readonly Dictionary<RuntimeTypeHandle, object> Vanilla = new Dictionary<RuntimeTypeHandle, object>();

        public static Entry[] GetProperties(object obj)
        {
            var type = obj.GetType().TypeHandle;
            var attributeSetGet = GetAccessors(type);
            // For example, an int property still at the default instance's value, such as 0, is
            // left out, and so is an empty list.
            return attributeSetGet[0].Select(a => new { a, value = a.Get(obj) }).Where(a => a.value != null && (!(a.value is ICollection) || (a.value as ICollection).Count > 0) && !a.value.Equals(a.a.Vanilla)).Select(a => new Entry { PropertyInfo = a.a.Info, MustHaveName = true, Value = a.value }).ToArray();
        }

        public static Entry[] GetFields(object obj)
        {
            var type = obj.GetType().TypeHandle;
            var attributeSetGet = GetAccessors(type);
            return attributeSetGet[1].Select(a => new { a, value = a.Get(obj) }).Where(a => a.value != null && (!(a.value is ICollection) || (a.value as ICollection).Count > 0) && !a.value.Equals(a.a.Vanilla)).Select(a => new Entry { FieldInfo = a.a.FieldInfo, MustHaveName = true, Value = a.value }).ToArray();
        }

        private static object GetVanilla(RuntimeTypeHandle type)
        {
            lock (Vanilla)
            {
                object v;
                if (!Vanilla.TryGetValue(type, out v))
                {
                    // Created once per type and reused for every later slot.
                    v = SilverlightSerializer.CreateObject(Type.GetTypeFromHandle(type));
                    Vanilla[type] = v;
                }

                return v;
            }
        }

        private static GetSet[][] GetAccessors(RuntimeTypeHandle type)
        {
            lock (PropertyAccess)
            {
                // Slot 0 is used when IsChecksum is false, slot 1 when IsChecksum is true and
                // IgnoreIds is false, and slot 2 when both are true.
                var slot = (SilverlightSerializer.IsChecksum ? 1 : 0) + ((SilverlightSerializer.IsChecksum && SilverlightSerializer.IgnoreIds) ? 1 : 0);

                GetSet[][][] slots;
                if (!PropertyAccess.TryGetValue(type, out slots))
                {
                    slots = new GetSet[3][][];
                    PropertyAccess[type] = slots;
                }

                var access = slots[slot];

                if (access == null)
                {
                    // Called while the PropertyAccess lock is held, so the Vanilla lock is always
                    // taken inside it.
                    var vanilla = GetVanilla(type);
                    List<GetSet> props = new List<GetSet>();

                    var infos = SilverlightSerializer.GetPropertyInfo(type);

                    foreach (var info in infos)
                    {
                        var t = typeof(GetSetGeneric<,>);
                        // The accessor is typed to the declaring type and the member type, so its
                        // delegates match the getter's exact signature.
                        var tg = t.MakeGenericType(Type.GetTypeFromHandle(type), info.PropertyType);

                        // create an instance of GetSetGeneric<,> with it's generic parameter types
                        var obj = (GetSet)Activator.CreateInstance(tg, info);

                        obj.Vanilla = obj.Get(vanilla);

                        props.Add(obj);
                    }

                    access = new GetSet[2][];
                    access[0] = props.ToArray();
                    // The same list is reused for the field accessors.
                    props.Clear();

                    var fields = SilverlightSerializer.GetFieldInfo(type);

                    foreach (var info in fields)
                    {
                        var t = typeof(GetSetGeneric<,>);
                        var tg = t.MakeGenericType(Type.GetTypeFromHandle(type), info.FieldType);

                        // create an instance of GetSetGeneric<,> with it's generic parameter types
                        var obj = (GetSet)Activator.CreateInstance(tg, info);

                        obj.Vanilla = obj.Get(vanilla);

                        props.Add(obj);
                    }

                    access[1] = props.ToArray();

                    // Stored only once both arrays are filled, so a later caller never sees a
                    // partly built slot.
                    slots[slot] = access;
                }

                return access;
            }
        }
    }
}
