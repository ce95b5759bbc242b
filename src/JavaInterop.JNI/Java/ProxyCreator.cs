using System;

namespace JavaInterop.JNI.Java;

/// <summary>
/// Holds a delegate that builds a proxy object from a JavaObject and the internal marker.
/// </summary>
public record struct ProxyCreator(Func<JniInternalMarker, JavaTypes.JavaObject, object> Creator);
