/*
 * Central table of the names that generated code uses: global-qualified runtime type names, the
 * names of invoked methods, and the identifiers of generated fields, properties and parameters.
 * Helpers derive the names of generated handle fields and default-implementation types from the
 * DTOs. Generators read these constants so every emitted reference to a runtime type or member
 * comes from one place.
 */
using System;
using JavaInterop.SourceGenerator.Common;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Helpers;

namespace JavaInterop.SourceGenerator.JNI;

public static class JniNames
{
    /// <summary>
    /// Prepends "jni" to the marshalled Java name, so "foo" gives "jnifoo". Methods that share a
    /// marshalled name therefore get the same field name.
    /// </summary>
    public static string BuildJniFieldName(JavaImportMethodDto methodDto)
    {
        return _jniPrefix + methodDto.MarshalledJavaName;
    }

    /// <summary>
    /// Delegates to MethodOverloadingHelpers.EncodeMethodName, passing the "jniCtor" prefix and the
    /// constructor's parameters.
    /// </summary>
    public static string BuildJniCtorFieldName(MethodParameterDto[] parameters)
    {
        return MethodOverloadingHelpers.EncodeMethodName(_jniCtorPrefix, parameters);
    }

    /// <summary>
    /// Strips a "Proxy" part and then an "I" part through CommonNames helpers, then appends
    /// "DefaultProxy".
    /// </summary>
    public static string BuildDefaultInterfaceImplementationTypename(JavaInterfaceDto interfaceDto)
    {
        return CommonNames.TryStripIFromInterfaceName(CommonNames.TryStripProxy(interfaceDto.CsharpNonQualifiedTypeName)) + "DefaultProxy";
    }

    /// <summary>
    /// Most entries carry "global::" so the emitted code resolves them whatever usings or namespace
    /// the target file has. The WithoutGlobal variants serve places that need the plain name.
    /// </summary>
    internal static class Types
    {
        public const string JniValue = "global::JavaInterop.JNI.JNITypes.JniValue";
        public const string JniValueArray = "global::JavaInterop.JNI.JNITypes.JniValue[]";
        public const string JniValueSpan = "global::System.Span<global::JavaInterop.JNI.JNITypes.JniValue>";
        public const string JavaType = "global::JavaInterop.JNI.JavaTypes.JavaType";
        public const string JniStaticMethod = "global::JavaInterop.JNI.JNITypes.JniStaticMethod";
        public const string JniMethod = "global::JavaInterop.JNI.JNITypes.JniMethod";
        public const string JniField = "global::JavaInterop.JNI.JNITypes.JniField";
        public const string JniStaticField = "global::JavaInterop.JNI.JNITypes.JniStaticField";
        public const string JniLocalRef = "global::JavaInterop.JNI.JNITypes.JniLocalRef";
        public const string JavaObject = "global::JavaInterop.JNI.Java.JavaTypes.JavaObject";
        public const string JavaString = "global::JavaInterop.JNI.JavaTypes.JavaString";
        public const string IJavaProxy = "global::JavaInterop.JNI.Java.IJavaProxy";
        public const string IJavaInterface = "global::JavaInterop.JNI.Java.IJavaInterface";
        public const string JniInternalMarker = "global::JavaInterop.JNI.JniInternalMarker";
        public const string JniEmptyCtorMarker = "global::JavaInterop.JNI.JniEmptyCtorMarker";
        public const string JavaProxyBase = "global::JavaInterop.JNI.Java.JavaProxyBase";
        public const string JavaLangObjectProxyWithoutGlobal = "JavaInterop.JNI.Java.Proxies.JavaLangObjectProxy";
        public const string JavaLangObjectProxy = "global::JavaInterop.JNI.Java.Proxies.JavaLangObjectProxy";
        public const string JavaLangStringProxyWithoutGlobal = "JavaInterop.JNI.Java.Proxies.JavaLangStringProxy";
        public const string JavaLangStringProxy = "global::JavaInterop.JNI.Java.Proxies.JavaLangStringProxy";
        public const string ProxyCreator = "global::JavaInterop.JNI.Java.ProxyCreator";
        public const string InterfaceProxyFactory = "global::JavaInterop.JNI.Java.InterfaceProxyFactory";

        public const string JavaPrimitiveTypeArrayProxyNonQualifiedName = "JavaPrimitiveArrayProxy";
        public const string JavaPrimitiveTypeArrayProxy = "JavaInterop.JNI.Java.Proxies.ArraysJavaPrimitiveArrayProxy";

        public const string JavaObjectArrayProxyNonQualifiedName = "JavaObjectArrayProxy";
        public const string JavaObjectArrayProxy = "JavaInterop.JNI.Java.Proxies.ArraysJavaObjectArrayProxy";
    }
    internal static class Namespaces
    {
        public const string ArrayProxiesNamespace = "JavaInterop.JNI.Java.Proxies.Arrays";
    }

    internal static class Methods
    {
        /// <summary>
        /// These are names of runtime methods that generated code calls, such as the method and
        /// field ID lookups.
        /// </summary>
        public const string GetStaticMethodID = "GetStaticMethodID";
        public const string GetMethodID = "GetMethodID";
        public const string GetFieldID = "GetFieldId";
        public const string GetStaticFieldID = "GetStaticFieldId";
        public const string StringToJniValueGlobal = "StringToJniValueGlobal";
        public const string ToCsharpString = "ToCSharpString";

        public const string CreateProxyInstance = "CreateProxyInstance";
        public const string CreateProxyInstanceForInterface = "CreateProxyInstanceForInterface";
        public const string InvokeCtor = "InvokeCtor";
        public const string ProxyToJniValue = "ProxyToJniValue";
        public const string GetProxyTypeRecord = "GetProxyTypeRecord";
        public const string InvokeCreateInterfaceProxy = "InvokeCreateInterfaceProxy";

        public const string UnsafeCreateInstance = "UnsafeCreateInstance";
        public const string GetJavaType = "GetJavaType";
    }
    internal static class Fields
    {
        public const string Instance = "Instance";
        public const string InstanceBackingField = "_instance";
        /// <summary>
        /// This is the static field that the generated static constructor assigns and that
        /// GetJavaType and JavaTypeName read.
        /// </summary>
        public const string JavaTypeField = "_javaType";
        public const string InterfaceImplementations = "_interfaceImplementations";
        public const string DefaultInterfaceImplementation = "_defaultInterfaceImplementation";

        public const string JavaTypeName = "JavaTypeName";

        public const string TypeName = "TypeName";
    }
    internal static class Params
    {
        /// <summary>
        /// "marker" names the JniInternalMarker parameter of the generated GetJavaType method.
        /// </summary>
        public const string Marker = "marker";
        public const string JavaObject = "javaObject";
        public const string JavaObjectPtr = "javaObjectPtr";
        public const string JavaTypeName = "javaTypeName";
        public const string TypeRecord = "typeRecord";
    }

    /// <summary>
    /// These are the prefixes used by BuildJniFieldName and BuildJniCtorFieldName respectively.
    /// </summary>
    private const string _jniPrefix = "jni";
    private const string _jniCtorPrefix = "jniCtor";
    /// <summary>
    /// JNI identifies constructors by the method name "&lt;init&gt;" when looking up a method ID.
    /// </summary>
    public const string JniCtorMarker = "<init>";
}
