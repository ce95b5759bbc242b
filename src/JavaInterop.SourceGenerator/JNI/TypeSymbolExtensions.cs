/*
 * Predicates that recognise the library's Java proxy types among Roslyn type symbols. The
 * generator can then treat primitive arrays, object arrays, plain objects and strings differently.
 * Each predicate first takes the symbol's OriginalDefinition, so any constructed form of a type
 * matches its declaration.
 */
using JavaInterop.SourceGenerator.Common.Extensions;
using Microsoft.CodeAnalysis;
using System;

namespace JavaInterop.SourceGenerator.JNI
{
    public static class TypeSymbolExtensions
    {
        public static bool IsPrimitiveArrayProxyType(this ITypeSymbol typeSymbol)
        {
            var symbol = typeSymbol.OriginalDefinition;
            // The match needs both the simple name and the full namespace display string, compared
            // ordinally, so a same-named type elsewhere is rejected.
            return symbol.Name.Equals("JavaPrimitiveArrayProxy", StringComparison.Ordinal)
                   && symbol.ContainingNamespace.ToDisplayString().Equals(
                       "JavaInterop.JNI.Java.Proxies.Arrays", StringComparison.Ordinal);
        }

        /// <summary>
        /// Unlike the array checks, this compares against a single fully qualified name.
        /// </summary>
        public static bool IsObjectProxy(this ITypeSymbol typeSymbol)
            => typeSymbol.OriginalDefinition.IsSemanticallySameType("JavaInterop.JNI.Java.Proxies.JavaLangObjectProxy");
        
        public static bool IsStringProxy(this ITypeSymbol typeSymbol)
            => typeSymbol.OriginalDefinition.IsSemanticallySameType("JavaInterop.JNI.Java.Proxies.JavaLangStringProxy");

        public static bool IsObjectArrayProxy(this ITypeSymbol typeSymbol)
        {
            var symbol = typeSymbol.OriginalDefinition;
            // Same name-plus-namespace test as the primitive array check, for the object array
            // proxy.
            return symbol.Name.Equals("JavaObjectArrayProxy", StringComparison.Ordinal)
                   && symbol.ContainingNamespace.ToDisplayString().Equals(
                       "JavaInterop.JNI.Java.Proxies.Arrays", StringComparison.Ordinal);
        }
    }
}
