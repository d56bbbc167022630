using System;

namespace ProtoBuf.Meta
{
    /// <summary>
    /// Event-type that can be used to supply type-formatting services to a model, allowing
    /// Type instances to be considered in the same way as other well-known types (DateTime etc).
    /// </summary>
    public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);

    /// <summary>
    /// Event-type raised when a sync-lock cannot be acquired in a timely fashion
    /// </summary>
    public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);
}
