using System.Device.Location;
using System.Runtime.Serialization.Json;
using System.Windows;

namespace RenleVex.Serialization
{
    /// <summary>
    /// This interface needs to be implemented by any class that wants to serialize ISerializeObject data
    /// </summary>
    public interface ISerializeObject { object[] Serialize(object target); object Deserialize(object[] data); }
}
