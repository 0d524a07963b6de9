namespace CYRIRIO.Common.Contracts
{
    /// <summary>
    /// Encodes objects to a serialized form (a string or bytes) and decodes them back.
    /// </summary>
    public interface IDataCodec<T>
    {
        TObj Decode<TObj>(T serializedData);
        T Encode<TObj>(TObj objectToSerialize);
    }
}
