/*
 * Roslyn symbol helpers the source generator uses to find JavaInterop attributes, read their
 * constructor arguments with defaults, and check method signatures. Attributes are matched by
 * comparing the display string of their class with a full name from Names. Every argument reader
 * goes through GetConstructorArgument, so a missing attribute or argument yields the default
 * instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using JavaInterop.Common.Attributes;
using JavaInterop.SourceGenerator.Common.Enums;
using JavaInterop.SourceGenerator.Dtos;
using JavaInterop.SourceGenerator.Helpers;
using Microsoft.CodeAnalysis;

namespace JavaInterop.SourceGenerator.Extensions;

internal static class SymbolExtensions
{
    /// <summary>
    /// The first attribute of the declared symbol that is one of the JavaInterop attributes (<see cref="Names._attributeFullNames"/>).
    /// </summary>
    internal static AttributeData? GetAttributeDataForAttributeSyntaxNode(this SyntaxNode attributedNode, SemanticModel semanticModel)
        => semanticModel.GetDeclaredSymbol(attributedNode)?.GetAttributes()
            .FirstOrDefault(attribute => Names._attributeFullNames.Any(attribute.IsSemanticallySameAttribute));

    /// <summary>
    /// A null attribute or an unresolved attribute class gives null, which never equals the name,
    /// so the result is false.
    /// </summary>
    internal static bool IsSemanticallySameAttribute(this AttributeData? attribute, string attributeFullName)
        => attribute?.AttributeClass?.ToDisplayString() == attributeFullName;

    internal static bool IsAnnotatedByAttribute(this ISymbol symbol, string attributeFullName)
        => symbol.GetAttributes().Any(attribute => attribute.IsSemanticallySameAttribute(attributeFullName));

    private static AttributeData? GetAttribute(this ISymbol symbol, string attributeFullName)
        => symbol.GetAttributes().FirstOrDefault(attribute => attribute.IsSemanticallySameAttribute(attributeFullName));

    /// <summary>
    /// Falls back to defaultValue when the attribute is null, has no argument at index, or that
    /// argument's value is not a T. Enum arguments arrive as their underlying int, which is why
    /// callers pass and read ints and cast afterwards.
    /// </summary>
    private static T? GetConstructorArgument<T>(this AttributeData? attribute, int index, T? defaultValue)
        => attribute is not null && attribute.ConstructorArguments.Length > index && attribute.ConstructorArguments[index].Value is T value
            ? value
            : defaultValue;

    internal static JavaClassProxyAttributeArguments GetJavaClassProxyAttributeArguments(this ITypeSymbol typeSymbol)
    {
        // Reading from OriginalDefinition means a constructed generic type yields the attributes
        // of its declaration.
        var attribute = typeSymbol.OriginalDefinition.GetAttribute(Names._javaClassProxyAttributeFullName);
        // Without the attribute, the Java name is null despite the !, and the import mode defaults
        // to AnnotatedOnly.
        return new JavaClassProxyAttributeArguments(
            attribute.GetConstructorArgument<string>(0, null)!,
            (JavaImportMode)attribute.GetConstructorArgument(1, (int)JavaImportMode.AnnotatedOnly));
    }

    internal static JavaInterfaceProxyAttributeArguments GetJavaInterfaceProxyAttributeArguments(this ITypeSymbol typeSymbol)
    {
        var attribute = typeSymbol.OriginalDefinition.GetAttribute(Names._javaInterfaceProxyAttributeFullName);
        return new JavaInterfaceProxyAttributeArguments(
            attribute.GetConstructorArgument<string>(0, null)!,
            (JavaImportMode)attribute.GetConstructorArgument(1, (int)JavaImportMode.AnnotatedOnly));
    }

    internal static JavaImportAttributeArguments GetJavaImportAttributeArguments(this IMethodSymbol methodSymbol)
    {
        var attribute = methodSymbol.GetAttribute(Names._javaImportAttributeFullName);
        // The Java name defaults to null and the second argument to false when either is absent.
        return new JavaImportAttributeArguments(attribute.GetConstructorArgument<string>(0, null)!, attribute.GetConstructorArgument(1, false));
    }

    internal static JavaImportAssemblyAttributeArguments GetJavaImportAssemblyAttributeArguments(this IAssemblySymbol assemblySymbol)
    {
        var attribute = assemblySymbol.GetAttribute(Names._javaImportAssemblyAttributeFullName);
        // With no assembly attribute, the usage option defaults to Jni.
        return new JavaImportAssemblyAttributeArguments((JniPanamaUsageOption)attribute.GetConstructorArgument(0, (int)JniPanamaUsageOption.Jni));
    }

    /// <summary>
    /// Interfaces and System.Object have no base type, so they count as true here.
    /// </summary>
    internal static bool InheritsDirectlySystemObject(this ITypeSymbol typeSymbol)
        => typeSymbol.BaseType is null || typeSymbol.BaseType.SpecialType == SpecialType.System_Object;

    internal static bool IsSameType(this ITypeSymbol typeSymbol, string typeDisplayName)
        => typeSymbol.ToDisplayString() == typeDisplayName;

    /// <summary>
    /// Checks the return and parameter types; the unsupported ones and the ones lacking a proxy attribute are given back.
    /// </summary>
    internal static bool HasSupportedSignature(this IMethodSymbol methodSymbol, out List<ITypeSymbol> problematicTypes, out List<ITypeSymbol> missingAnnotationTypes)
    {
        problematicTypes = new List<ITypeSymbol>();
        missingAnnotationTypes = new List<ITypeSymbol>();
        // Prepend puts the return type first; a type used twice is checked and listed twice.
        foreach (var type in methodSymbol.Parameters.Select(parameter => parameter.Type).Prepend(methodSymbol.ReturnType))
        {
            // LacksAnnotation goes to missingAnnotationTypes, and any other reason goes to
            // problematicTypes.
            if (!type.IsSupportedJavaType(out var reason))
            {
                (reason == UnsupportedTypeReason.LacksAnnotation ? missingAnnotationTypes : problematicTypes).Add(type);
            }
        }
        return problematicTypes.Count == 0 && missingAnnotationTypes.Count == 0;
    }
}
