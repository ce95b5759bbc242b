namespace JavaInterop.JNI
{
    using System.ComponentModel;

    /// <summary>
    /// This class is used internally to add a additional param to Jni constructors to prevent development 
    /// time ambiguities
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class JniInternalMarker
    {
        /// <summary>
        /// Private so no other instance can exist; since Instance is internal, code outside this
        /// assembly can pass only null here.
        /// </summary>
        private JniInternalMarker() { }

        // This is an enum-like class, used internally as a type-safe device.
        internal static JniInternalMarker Instance = new JniInternalMarker();
    }

    /// <summary>
    /// This class is used internally to add an additional param to Java.Lang.Object constructors to prevent  development time ambiguities
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class JniEmptyCtorMarker
    {
        /// <summary>
        /// Private so Instance and null are the only values a caller can pass.
        /// </summary>
        private JniEmptyCtorMarker() { }

        // This is an enum-like class, used internally as a type-safe device.
        public static JniEmptyCtorMarker Instance = new JniEmptyCtorMarker();
    }
}
