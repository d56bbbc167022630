/*
 * Exposes the IProtoSerializer that an implementing object stands for.
 */
namespace ProtoBuf.Serializers
{
    internal interface ISerializerProxy
    {
        IProtoSerializer Serializer { get; }
    }
}
