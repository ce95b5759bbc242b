using Microsoft.CodeAnalysis.CSharp;

namespace JavaInterop.SourceGenerator.Common.Dtos;

public record struct ProxyTypeIdentifier(string JavaFullTypeName, string CsharpFullTypeName);

/// <summary>
/// A C# type annotated as a Java proxy, with the Java import methods it declares.
/// </summary>
public abstract record JavaProxyTypeDto(
    ProxyTypeIdentifier ProxyTypeIndentifier,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsInGlobalNamespace,
    EquatableArray<JavaImportMethodDto> JavaImportMethods)
{
    public string CsharpNonQualifiedTypeName
        => ProxyTypeIndentifier.CsharpFullTypeName.Substring(ProxyTypeIndentifier.CsharpFullTypeName.LastIndexOf('.') + 1);

    public string CsharpContainingNamespace
        => IsInGlobalNamespace ? "" : ProxyTypeIndentifier.CsharpFullTypeName.Substring(0, ProxyTypeIndentifier.CsharpFullTypeName.LastIndexOf('.'));
}

public record JavaStaticClassDto(
    ProxyTypeIdentifier ProxyTypeIndentifier,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsInGlobalNamespace,
    EquatableArray<JavaImportMethodDto> JavaImportMethods)
    : JavaProxyTypeDto(ProxyTypeIndentifier, Modifiers, IsInGlobalNamespace, JavaImportMethods);

public record JavaInstanceClassDto(
    ProxyTypeIdentifier ProxyTypeIndentifier,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsInGlobalNamespace,
    EquatableArray<JavaImportMethodDto> JavaImportMethods,
    EquatableArray<JavaProxyCtorDto> Ctors,
    bool InheritsDirectlySystemObject,
    EquatableArray<string> CsharpFullTypeNamesOfImplementedInterfaces)
    : JavaStaticClassDto(ProxyTypeIndentifier, Modifiers, IsInGlobalNamespace, JavaImportMethods);

public record JavaInterfaceDto(
    ProxyTypeIdentifier ProxyTypeIndentifier,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsInGlobalNamespace,
    EquatableArray<JavaImportMethodDto> JavaImportMethods,
    EquatableArray<ProxyTypeIdentifier> Implementations)
    : JavaProxyTypeDto(ProxyTypeIndentifier, Modifiers, IsInGlobalNamespace, JavaImportMethods);
