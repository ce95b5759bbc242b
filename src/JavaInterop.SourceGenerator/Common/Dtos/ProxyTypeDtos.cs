/*
 * Immutable records carrying what the source generator learns about each proxy-annotated C# type:
 * its Java and C# names, modifiers, namespace placement and Java import methods. Instance classes
 * add constructors, base-type and interface data, and interfaces add their implementations.
 */
using Microsoft.CodeAnalysis.CSharp;

namespace JavaInterop.SourceGenerator.Common.Dtos;

public record struct ProxyTypeIdentifier(string JavaFullTypeName, string CsharpFullTypeName);

/// <summary>
/// A C# type annotated as a Java proxy, with the Java import methods it declares.
/// </summary>
public abstract record JavaProxyTypeDto(
    ProxyTypeIdentifier ProxyTypeIdentifier,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsInGlobalNamespace,
    EquatableArray<JavaImportMethodDto> JavaImportMethods)
{
    /// <summary>
    /// Takes the text after the last dot, so "A.B.Foo" gives "Foo". A name without dots gives
    /// LastIndexOf -1 + 1 = 0, which returns the whole name.
    /// </summary>
    public string CsharpNonQualifiedTypeName
        => ProxyTypeIdentifier.CsharpFullTypeName.Substring(ProxyTypeIdentifier.CsharpFullTypeName.LastIndexOf('.') + 1);

    /// <summary>
    /// Global-namespace types give "". Otherwise this is the text before the last dot, so "A.B.Foo"
    /// gives "A.B"; this branch needs a dot in the name.
    /// </summary>
    public string CsharpContainingNamespace
        => IsInGlobalNamespace ? "" : ProxyTypeIdentifier.CsharpFullTypeName.Substring(0, ProxyTypeIdentifier.CsharpFullTypeName.LastIndexOf('.'));
}

public record JavaStaticClassDto(
    ProxyTypeIdentifier ProxyTypeIdentifier,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsInGlobalNamespace,
    EquatableArray<JavaImportMethodDto> JavaImportMethods)
    : JavaProxyTypeDto(ProxyTypeIdentifier, Modifiers, IsInGlobalNamespace, JavaImportMethods);

/// <summary>
/// Because this derives from JavaStaticClassDto, a type test for static class DTOs also matches
/// instance class DTOs.
/// </summary>
public record JavaInstanceClassDto(
    ProxyTypeIdentifier ProxyTypeIdentifier,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsInGlobalNamespace,
    EquatableArray<JavaImportMethodDto> JavaImportMethods,
    EquatableArray<JavaProxyCtorDto> Ctors,
    bool InheritsDirectlySystemObject,
    EquatableArray<string> CsharpFullTypeNamesOfImplementedInterfaces)
    : JavaStaticClassDto(ProxyTypeIdentifier, Modifiers, IsInGlobalNamespace, JavaImportMethods);

public record JavaInterfaceDto(
    ProxyTypeIdentifier ProxyTypeIdentifier,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsInGlobalNamespace,
    EquatableArray<JavaImportMethodDto> JavaImportMethods,
    EquatableArray<ProxyTypeIdentifier> Implementations)
    : JavaProxyTypeDto(ProxyTypeIdentifier, Modifiers, IsInGlobalNamespace, JavaImportMethods);
