/*
 * Defines the DiagnosticDescriptors that DiagnosticsHelper attaches to its diagnostics, together
 * with the ID strings they use. Each descriptor takes its title, message format and description
 * from JavaImportResources by key, through LocalizableResourceString, so the text is resolved when
 * a diagnostic is formatted. Every descriptor here is enabled by default with Error severity, and
 * this is why any reported diagnostic blocks proxy generation in DiagnosticsHelper. Several
 * descriptors share one ID and differ only in their resource keys.
 */
using Microsoft.CodeAnalysis;
using JavaInterop.SourceGenerator.Resources;

namespace JavaInterop.SourceGenerator.Diagnostics
{
    internal static class JavaImportDiagnostics
    {
        /// <summary>
        /// IDs are the prefix plus a four-digit number. One ID can back several descriptors, so
        /// suppressing an ID in a project silences every descriptor that uses it.
        /// </summary>
        public static class Ids
        {
            public const string Prefix = "JAVAGEN";
            /// <summary>
            /// Shared by the import-signature, ctor-usage, ctor-in-interface, unannotated-type and
            /// proxy-class descriptors below.
            /// </summary>
            public const string InvalidJavaImportAttributeUsage = Prefix + "1070";
            public const string ConfigurationNotSupported = Prefix + "1073";
            public const string JavaImportRequiresAllowUnsafeBlocks = Prefix + "1074";
            public const string UnsupportedType = Prefix + "1075";
            public const string InvalidInheritance = Prefix + "1076";
            public const string KeyWordNotAllowedInJavaImportMethodSignature = Prefix + "1077";
            /// <summary>
            /// Shared by JavaInterfaceProxyImplementationMustBeProxy and
            /// ParameterOrReturnValueMissingAttribute.
            /// </summary>
            public const string MissingJavaInteropAttribute = Prefix + "1078";
        }

        /// <summary>
        /// One category for every descriptor here, so tools that group or filter by category treat
        /// them all as a single set.
        /// </summary>
        private const string Category = "JavaImportGenerator";

        /// <summary>
        /// The resource name is only a key into JavaImportResources.ResourceManager, and a key that
        /// does not match a resource entry fails only when the string is formatted.
        /// </summary>
        private static LocalizableResourceString GetResourceString(string resourceName)
            => new LocalizableResourceString(resourceName, JavaImportResources.ResourceManager, typeof(JavaImportResources));

        /// <summary>
        /// DiagnosticsHelper creates this one with the method name as its only message argument.
        /// </summary>
        public static readonly DiagnosticDescriptor InvalidImportAttributedMethodSignature =
            new DiagnosticDescriptor(
                id: Ids.InvalidJavaImportAttributeUsage,
                title: GetResourceString("InvalidJavaImportAttributeUsageTitle"),
                messageFormat: GetResourceString("InvalidJavaImportAttributedMethodSignatureMessage"),
                category: Category,
                defaultSeverity: DiagnosticSeverity.Error,
                isEnabledByDefault: true,
                description: GetResourceString("InvalidJavaImportAttributedMethodDescription"));

        /// <summary>
        /// Raised by CtorCreateMethodIsValid for both the return-type mismatch and the shape
        /// checks, with the method name as its argument.
        /// </summary>
        public static readonly DiagnosticDescriptor InvalidJavaProxyCtorAttributeUsage =
                    new DiagnosticDescriptor(
                        id: Ids.InvalidJavaImportAttributeUsage,
                        title: GetResourceString("InvalidJavaProxyCtorAttributeUsageTitle"),
                        messageFormat: GetResourceString("InvalidJavaProxyCtorAttributedMethodSignatureMessage"),
                        category: Category,
                        defaultSeverity: DiagnosticSeverity.Error,
                        isEnabledByDefault: true,
                        description: GetResourceString("InvalidJavaProxyCtorAttributedMethodDescription"));

        /// <summary>
        /// Shares its title key with InvalidJavaProxyCtorAttributeUsage and has a message key of
        /// its own.
        /// </summary>
        public static readonly DiagnosticDescriptor JavaCtorImportMethodCannotBeInInterface =
        new DiagnosticDescriptor(
            id: Ids.InvalidJavaImportAttributeUsage,
            title: GetResourceString("InvalidJavaProxyCtorAttributeUsageTitle"),
            messageFormat: GetResourceString("JavaImportCtorContainedInInterfaceMessage"),
            category: Category,
            defaultSeverity: DiagnosticSeverity.Error,
            isEnabledByDefault: true,
            description: GetResourceString("JavaImportCtorContainedInInterfaceDescription"));

        /// <summary>
        /// Uses the proxy-class title key even though its ID is the general attribute-usage ID.
        /// </summary>
        public static readonly DiagnosticDescriptor AnnotatedMethodInUnannotatedType =
                    new DiagnosticDescriptor(
                        id: Ids.InvalidJavaImportAttributeUsage,
                        title: GetResourceString("InvalidJavaProxyClassAttributeUsageTitle"),
                        messageFormat: GetResourceString("JavaImportMethodInUnannotatedTypeMessage"),
                        category: Category,
                        defaultSeverity: DiagnosticSeverity.Error,
                        isEnabledByDefault: true,
                        description: GetResourceString("JavaImportMethodInUnannotatedTypeDescription"));

        /// <summary>
        /// Raised by both the class and interface proxy checks. Its argument is the partial type
        /// identifier, which can be null.
        /// </summary>
        public static readonly DiagnosticDescriptor InvalidJavaProxyClassAttributeUsage =
                    new DiagnosticDescriptor(
                        id: Ids.InvalidJavaImportAttributeUsage,
                        title: GetResourceString("InvalidJavaProxyClassAttributeUsageTitle"),
                        messageFormat: GetResourceString("InvalidJavaClassProxyTypeMissingModifiersMessage"),
                        category: Category,
                        defaultSeverity: DiagnosticSeverity.Error,
                        isEnabledByDefault: true,
                        description: GetResourceString("InvalidJavaClassProxyTypeMissingModifiersDescription"));

        /// <summary>
        /// The only descriptor with the missing-attribute ID that uses the proxy-class title key
        /// instead of the type title key.
        /// </summary>
        public static readonly DiagnosticDescriptor JavaInterfaceProxyImplementationMustBeProxy =
            new DiagnosticDescriptor(
                id: Ids.MissingJavaInteropAttribute,
                title: GetResourceString("InvalidJavaProxyClassAttributeUsageTitle"),
                messageFormat: GetResourceString("JavaInterfaceProxyImplementationMustBeProxyMessage"),
                category: Category,
                defaultSeverity: DiagnosticSeverity.Error,
                isEnabledByDefault: true,
                description: GetResourceString("JavaInterfaceProxyImplementationMustBeProxyDescription"));

        /// <summary>
        /// Its message format receives two arguments: the display string of the unannotated type
        /// and the method identifier.
        /// </summary>
        public static readonly DiagnosticDescriptor ParameterOrReturnValueMissingAttribute =
                           new DiagnosticDescriptor(
                               id: Ids.MissingJavaInteropAttribute,
                               title: GetResourceString("TypeNotSupportedTitle"),
                               messageFormat: GetResourceString("ParameterOrReturnValueNotAnnotatedMessage"),
                               category: Category,
                               defaultSeverity: DiagnosticSeverity.Error,
                               isEnabledByDefault: true,
                               description: GetResourceString("ParameterOrReturnValueNotAnnotatedDescription"));

        /// <summary>
        /// Its message format receives a description of the configuration ("ref return") and the
        /// method's display string.
        /// </summary>
        public static readonly DiagnosticDescriptor ReturnConfigurationNotSupported =
                   new DiagnosticDescriptor(
                       id: Ids.ConfigurationNotSupported,
                       title: GetResourceString("ConfigurationNotSupportedTitle"),
                       messageFormat: GetResourceString("ConfigurationNotSupportedMessageReturn"),
                       category: Category,
                       defaultSeverity: DiagnosticSeverity.Error,
                       isEnabledByDefault: true,
                       description: GetResourceString("ConfigurationNotSupportedDescription"));

        /// <summary>
        /// Created with no location by ValidateCompilation, so its text must stand on its own
        /// without pointing to a declaration.
        /// </summary>
        public static readonly DiagnosticDescriptor JavaImportRequiresAllowUnsafeBlocks =
                   new DiagnosticDescriptor(
                       id: Ids.JavaImportRequiresAllowUnsafeBlocks,
                       title: GetResourceString("JavaImportRequiresAllowUnsafeBlocksTitle"),
                       messageFormat: GetResourceString("JavaImportRequiresAllowUnsafeBlocksMessage"),
                       category: Category,
                       defaultSeverity: DiagnosticSeverity.Error,
                       isEnabledByDefault: true,
                       description: GetResourceString("JavaImportRequiresAllowUnsafeBlocksDescription"));

        /// <summary>
        /// Created once for each problematic type, with that type's display string as the argument.
        /// </summary>
        public static readonly DiagnosticDescriptor TypeNotSupported =
                    new DiagnosticDescriptor(
                        id: Ids.UnsupportedType,
                        title: GetResourceString("TypeNotSupportedTitle"),
                        messageFormat: GetResourceString("TypeNotSupportedMessage"),
                        category: Category,
                        defaultSeverity: DiagnosticSeverity.Error,
                        isEnabledByDefault: true,
                        description: GetResourceString("TypeNotSupportedDescription"));

        /// <summary>
        /// Shares its ID and description key with TypeNotSupported. Only the message key differs,
        /// and it receives the return type's display string.
        /// </summary>
        public static readonly DiagnosticDescriptor NonNullableStringTypeNotSupported =
            new DiagnosticDescriptor(
                id: Ids.UnsupportedType,
                title: GetResourceString("TypeNotSupportedTitle"),
                messageFormat: GetResourceString("TypeNotSupportedNonNullableStringMessage"),
                category: Category,
                defaultSeverity: DiagnosticSeverity.Error,
                isEnabledByDefault: true,
                description: GetResourceString("TypeNotSupportedDescription"));

        /// <summary>
        /// Its first argument is the comma-joined list of forbidden modifier kinds, and the second
        /// is the method's display string.
        /// </summary>
        public static readonly DiagnosticDescriptor KeywordNotSupportedInJavaImportMethod =
            new DiagnosticDescriptor(
                        id: Ids.KeyWordNotAllowedInJavaImportMethodSignature,
                        title: GetResourceString("KeywordNotSupportedImportMethodTitle"),
                        messageFormat: GetResourceString("KeywordNotSupportedImportMethodMessage"),
                        category: Category,
                        defaultSeverity: DiagnosticSeverity.Error,
                        isEnabledByDefault: true,
                        description: GetResourceString("KeywordNotSupportedImportMethodDescription"));

        /// <summary>
        /// Its argument is the proxy type's identifier token, and it is raised when the base type
        /// is neither object nor an attributed proxy class.
        /// </summary>
        public static readonly DiagnosticDescriptor InvalidInheritance =
            new DiagnosticDescriptor(
                        id: Ids.InvalidInheritance,
                        title: GetResourceString("InvalidInheritanceTitle"),
                        messageFormat: GetResourceString("InvalidInheritanceMessage"),
                        category: Category,
                        defaultSeverity: DiagnosticSeverity.Error,
                        isEnabledByDefault: true,
                        description: GetResourceString("InvalidInheritanceDescription"));
    }
}
