/*
 * Value pairing a C# interface's full type name with the proxy type implementing it.
 */
using JavaInterop.SourceGenerator.Common.Dtos;

namespace JavaInterop.SourceGenerator.Dtos
{
    internal record struct InterfaceImplementation(string CsharpInterfaceFullTypeName, ProxyTypeIdentifier TypeImplementingInterface);
}
