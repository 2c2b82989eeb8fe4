namespace Fennotra.Native.Common.Interfaces
{
    public interface ISerializationUtilities
    {
        string Serialize(object value);

        /// <summary>
        /// With ignoreMissingMembers false, a JSON property the type lacks is an error.
        /// </summary>
        T Deserialize<T>(string json, bool ignoreMissingMembers);
    }
}
