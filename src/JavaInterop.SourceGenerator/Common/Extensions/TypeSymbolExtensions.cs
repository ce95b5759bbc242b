/*
 * Matches a type symbol to an expected name by ordinal comparison of its display string; a null
 * symbol never matches.
 */
using System;
using Microsoft.CodeAnalysis;

namespace JavaInterop.SourceGenerator.Common.Extensions;

public static class TypeSymbolExtensions
{
    public static bool IsSemanticallySameType(this ITypeSymbol symbol, string expectedFullName)
    {
        return symbol is not null && symbol.ToDisplayString().Equals(expectedFullName, StringComparison.Ordinal);
    }
}
