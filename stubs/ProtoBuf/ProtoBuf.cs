// Stand-in for the part of protobuf-net that the partial copy in src/ProtoBuf names and does not
// hold: only the types and members that the copy uses. No serialization is done here.
using System;

namespace ProtoBuf
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class ProtoContractAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ProtoEnumAttribute : Attribute
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }

    public sealed class ProtoReader
    {
    }

    public sealed class ProtoWriter
    {
    }

    public sealed class SerializationContext
    {
    }
}

namespace ProtoBuf.Meta
{
    public abstract class TypeModel
    {
        public enum CallbackType
        {
            BeforeSerialize,
            AfterSerialize,
            BeforeDeserialize,
            AfterDeserialize
        }
    }

    public class TypeFormatEventArgs : EventArgs
    {
    }

    public sealed class LockContentedEventArgs : EventArgs
    {
    }
}
