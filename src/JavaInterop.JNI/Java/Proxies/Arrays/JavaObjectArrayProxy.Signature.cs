namespace JavaInterop.JNI.Java.Proxies.Arrays;

public partial class JavaObjectArrayProxy<TElementProxy>
{
    /// <summary>
    /// JNI name of the array type: "[" followed by the element's signature, which is "L" + name + ";" for a class
    /// and the element's own name when the element is an array itself.
    /// </summary>
    private static string DetermineObjectArrayTypeSignature()
    {
        // Dots become slashes: "java.lang.String" gives "[Ljava/lang/String;", while an element
        // named "[I" gives "[[I".
        var elementTypeName = TElementProxy.GetJavaType(JniInternalMarker.Instance).TypeName.Replace('.', '/');

        return elementTypeName[0] == _jniArrayPrefix
            ? _jniArrayPrefix + elementTypeName
            : $"{_jniArrayPrefix}{_jniObjectPrefix}{elementTypeName}{_jniObjectSuffix}";
    }
}
