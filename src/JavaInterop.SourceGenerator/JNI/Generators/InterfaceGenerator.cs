/*
 * Emits, as parsed member syntax, the static plumbing an interface proxy needs: a Java class
 * handle, a table from Java class names to proxy creators, a fallback creator and the explicit
 * static implementations of the proxy interfaces. GetProxyTypeRecord reads the table and falls
 * back to the default creator. Both creation methods hand the Java object to the shared interface
 * proxy factory. The members refer to each other by the field names in JniNames, so the table and
 * fallback fields must be emitted alongside the lookup method.
 */
using System.Linq;
using JavaInterop.SourceGenerator.Common;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Helpers;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using SF = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;

namespace JavaInterop.SourceGenerator.JNI.Generators
{
    /// <summary>
    /// Writes the static members of an interface proxy: a Java object returned as the interface is wrapped in the class proxy
    /// registered for its runtime Java class, else in the generated default implementation.
    /// </summary>
    internal static class InterfaceGenerator
    {
        /// <summary>
        /// The "global::" prefix makes the name resolve from the generated file whatever namespaces
        /// the user declares, e.g. Sample.IShape becomes "global::Sample.IShape".
        /// </summary>
        private static string InterfaceType(JavaInterfaceDto interfaceDto) => "global::" + interfaceDto.ProxyTypeIdentifier.CsharpFullTypeName;

        /// <summary>
        /// Wraps a method group in a ProxyCreator construction, so the creator calls that type's
        /// CreateProxyInstanceForInterface.
        /// </summary>
        private static string ProxyCreatorOf(string csharpFullTypeName)
            => $"new {JniNames.Types.ProxyCreator}({csharpFullTypeName}.{JniNames.Methods.CreateProxyInstanceForInterface})";

        /// <summary>
        /// Members are written as C# text and parsed back, and the result is taken as non-null.
        /// </summary>
        private static MemberDeclarationSyntax Member(string code) => SF.ParseMemberDeclaration(code)!;

        ////  private static readonly Dictionary<string, ProxyCreator> _interfaceImplementations = new() { { "pkg.Impl", new ProxyCreator(global::Ns.ImplProxy.CreateProxyInstanceForInterface) } };
        internal static MemberDeclarationSyntax GenerateImplementationsDictionary(JavaInterfaceDto interfaceDto)
        {
            // Each implementing class proxy becomes one initializer entry keyed by its dotted Java
            // name, e.g. { "pkg.Square", new
            // ProxyCreator(global::Sample.SquareProxy.CreateProxyInstanceForInterface) }. With no
            // implementations the initializer is empty and every lookup falls back to the default.
            // A repeated Java name would make the initializer's Add throw when the type is
            // initialized.
            var entries = interfaceDto.Implementations.Select(implementation =>
                $"{{ \"{implementation.JavaFullTypeName}\", {ProxyCreatorOf("global::" + implementation.CsharpFullTypeName)} }}");

            return Member($"private static readonly {CommonNames.Dictionary}<string, {JniNames.Types.ProxyCreator}> {JniNames.Fields.InterfaceImplementations} = new() {{ {string.Join(", ", entries)} }};");
        }

        /// <summary>
        /// JNI looks classes up by slash-separated names, so "pkg.Shape" is written as "pkg/Shape".
        /// </summary>
        internal static MemberDeclarationSyntax GenerateJavaTypeField(JavaInterfaceDto interfaceDto)
            => Member($"private static readonly {JniNames.Types.JavaType} {JniNames.Fields.JavaTypeField} = new(\"{interfaceDto.ProxyTypeIdentifier.JavaFullTypeName.Replace('.', '/')}\");");

        /// <summary>
        /// The fallback creator targets the default implementation class described by
        /// BuildInterfaceDefaultImplementationClassDto, so the name here must match the class
        /// emitted from that same DTO.
        /// </summary>
        internal static MemberDeclarationSyntax GenerateDefaultInterfaceImplementationField(JavaInterfaceDto interfaceDto)
            => Member($"private static readonly {JniNames.Types.ProxyCreator} {JniNames.Fields.DefaultInterfaceImplementation} = " +
                $"{ProxyCreatorOf("global::" + interfaceDto.BuildInterfaceDefaultImplementationClassDto().ProxyTypeIdentifier.CsharpFullTypeName)};");

        /// <summary>
        /// A name found in the table yields its registered creator, and any other yields the
        /// default one: "pkg.Square" gives the SquareProxy creator, while an unregistered class
        /// gives the default implementation.
        /// </summary>
        internal static MemberDeclarationSyntax GenerateGetProxyTypeRecordMethod(JavaInterfaceDto interfaceDto)
            => Member($"static {JniNames.Types.ProxyCreator} {JniNames.Types.IJavaInterface}<{InterfaceType(interfaceDto)}>.{JniNames.Methods.GetProxyTypeRecord}(string {JniNames.Params.JavaTypeName}) => " +
                $"{JniNames.Fields.InterfaceImplementations}.{CommonNames.TryGetValue}({JniNames.Params.JavaTypeName}, out var {JniNames.Params.TypeRecord}) ? {JniNames.Params.TypeRecord} : {JniNames.Fields.DefaultInterfaceImplementation};");

        /// <summary>
        /// Takes a JNI local reference; it and the next method differ only in the type of the Java
        /// object handed to the factory.
        /// </summary>
        internal static MemberDeclarationSyntax GenerateCreateProxyInstanceMethod(JavaInterfaceDto interfaceDto)
            => Member($"static {InterfaceType(interfaceDto)} {JniNames.Types.IJavaProxy}<{InterfaceType(interfaceDto)}>.{JniNames.Methods.CreateProxyInstance}(" +
                $"{JniNames.Types.JniInternalMarker} {JniNames.Params.Marker}, {JniNames.Types.JniLocalRef} {JniNames.Params.JavaObjectPtr}) => " +
                $"{JniNames.Types.InterfaceProxyFactory}.{JniNames.Methods.InvokeCreateInterfaceProxy}<{InterfaceType(interfaceDto)}>({JniNames.Params.Marker}, {JniNames.Params.JavaObjectPtr});");

        internal static MemberDeclarationSyntax CreateCreateProxyInstanceForInterfaceMethod(JavaInterfaceDto interfaceDto)
            => Member($"static {InterfaceType(interfaceDto)} {JniNames.Types.IJavaProxy}<{InterfaceType(interfaceDto)}>.{JniNames.Methods.CreateProxyInstanceForInterface}(" +
                $"{JniNames.Types.JniInternalMarker} {JniNames.Params.Marker}, {JniNames.Types.JavaObject} {JniNames.Params.JavaObject}) => " +
                $"{JniNames.Types.InterfaceProxyFactory}.{JniNames.Methods.InvokeCreateInterfaceProxy}<{InterfaceType(interfaceDto)}>({JniNames.Params.Marker}, {JniNames.Params.JavaObject});");
    }
}
