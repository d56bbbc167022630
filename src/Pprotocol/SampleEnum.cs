/*
 * A protocol-buffer enum with two members, whose wire values 1 and 2 are fixed by the ProtoEnum
 * attributes.
 */
using ProtoBuf;

namespace Pprotocol
{
    [global::ProtoBuf.ProtoContract(Name=@"SampleEnum")]
    public enum SampleEnum
    {
            
        [global::ProtoBuf.ProtoEnum(Name=@"Firest", Value=1)]
        Firest = 1,
            
        [global::ProtoBuf.ProtoEnum(Name=@"Second", Value=2)]
        Second = 2
    }
}
