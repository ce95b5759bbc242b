/*
 * Holds, as static strings, the names the generator uses for the attributes in
 * JavaInterop.Common.Attributes: the short class name as a const, that name passed through
 * CommonNames.StripSubstringFromEnd with "Attribute", and the namespace-qualified name taken from
 * the attribute type itself. All fields are static, so they are set once, on first use of Names.
 */
using JavaInterop.SourceGenerator.Common;

namespace JavaInterop.SourceGenerator
{
    internal static class Names
    {
        /// <summary>
        /// Extension form so each field below can call it on its const in one expression.
        /// </summary>
        private static string StripAttributeFromName(this string name) => CommonNames.StripSubstringFromEnd(name, "Attribute");

        public const string _javaClassProxyAttribute = "JavaClassProxyAttribute";
        public static readonly string _javaClassProxy = _javaClassProxyAttribute.StripAttributeFromName();
        /// <summary>
        /// FullName is read from the real type, so renaming or moving the attribute keeps this
        /// value in step; the const above is not tied to the type and must be edited by hand.
        /// </summary>
        public static readonly string _javaClassProxyAttributeFullName = typeof(JavaInterop.Common.Attributes.JavaClassProxyAttribute).FullName 
            ?? throw new System.InvalidOperationException("Could not resolve full name of JavaClassProxyAttribute. This should never happen.");

        public const string _javaInterfaceProxyAttribute = "JavaInterfaceProxyAttribute";
        public static readonly string _javaInterfaceProxy = _javaInterfaceProxyAttribute.StripAttributeFromName();
        public static readonly string _javaInterfaceProxyAttributeFullName = typeof(JavaInterop.Common.Attributes.JavaInterfaceProxyAttribute).FullName
            ?? throw new System.InvalidOperationException("Could not resolve full name of JavaClassProxyAttribute. This should never happen.");

        public const string _javaImportAttribute = "JavaImportAttribute";
        public static readonly string _javaImport = _javaImportAttribute.StripAttributeFromName();
        public static readonly string _javaImportAttributeFullName = typeof(JavaInterop.Common.Attributes.JavaImportAttribute).FullName
            ?? throw new System.InvalidOperationException("Could not resolve full name of JavaImportAttribute. This should never happen.");

        public const string _javaImportAssemblyAttribute = "JavaImportAssemblyAttribute";
        public static readonly string _javaImportAssembly = _javaImportAssemblyAttribute.StripAttributeFromName();
        public static readonly string _javaImportAssemblyAttributeFullName = typeof(JavaInterop.Common.Attributes.JavaImportAssemblyAttribute).FullName
            ?? throw new System.InvalidOperationException("Could not resolve full name of JavaImportAssemblyAttribute. This should never happen.");
        
        public const string _javaImportCtorAttribute = "JavaImportCtorAttribute";
        public static readonly string _javaImportCtor = _javaImportCtorAttribute.StripAttributeFromName();
        public static readonly string _javaImportCtorAttributeFullName = typeof(JavaInterop.Common.Attributes.JavaImportCtorAttribute).FullName
            ?? throw new System.InvalidOperationException("Could not resolve full name of JavaImportCtorAttribute. This should never happen.");
        
        /// <summary>
        /// Argument names are plain consts with no link to the attribute types, so they must be
        /// changed by hand along with those types.
        /// </summary>
        public const string _javaImportModeAttributeArgName = "javaImportMode";
        public const string _javaTypeFullNameAttributeArgName = "javaTypeFullName";
        public const string _javaMethodNameAttributeArgName = "javaMethodName";
        public const string _jniPanamaUsageAttributeArgName = "jniPanamaUsage";
        public const string _optOutPanamaAttributeArgName = "optOutPanama";

        /// <summary>
        /// Static readonly fields initialize in text order, so this array must stay below the five
        /// full-name fields, or it would capture nulls.
        /// </summary>
        public static readonly string[] _attributeFullNames = { _javaClassProxyAttributeFullName, _javaImportAttributeFullName, _javaImportAssemblyAttributeFullName, _javaImportCtorAttributeFullName, _javaInterfaceProxyAttributeFullName };
    }
}
