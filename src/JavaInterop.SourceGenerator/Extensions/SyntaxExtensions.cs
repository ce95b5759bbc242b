using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace JavaInterop.SourceGenerator.Extensions;

internal static class SyntaxExtensions
{
    /// <summary>
    /// Simple name of a (possibly qualified or generic) name, "JavaImport" for "JavaInterop.Common.Attributes.JavaImport".
    /// </summary>
    internal static string? ExtractName(this NameSyntax? name) => name switch
    {
        SimpleNameSyntax simpleName => simpleName.Identifier.Text,
        QualifiedNameSyntax qualifiedName => qualifiedName.Right.Identifier.Text,
        AliasQualifiedNameSyntax aliasQualifiedName => aliasQualifiedName.Name.Identifier.Text,
        _ => null
    };

    /// <summary>
    /// The declaration an attribute is put on.
    /// </summary>
    internal static SyntaxNode? GetAttributedNode(this AttributeSyntax attribute) => attribute.Parent?.Parent;

    /// <summary>
    /// Only the directly enclosing type is checked, so a static outer type of a non-static nested
    /// type gives false. So does a method with no enclosing type declaration.
    /// </summary>
    internal static bool ParentIsStatic(this MethodDeclarationSyntax methodSyntax)
        => methodSyntax.Parent is TypeDeclarationSyntax parent && parent.Modifiers.Any(SyntaxKind.StaticKeyword);

    /// <summary>
    /// Checks that the type and all the types containing it are partial; <paramref name="partialType"/> is the first one that is not.
    /// </summary>
    internal static bool IsPartialTypeInPartialTypes(this TypeDeclarationSyntax typeSyntax, out TypeDeclarationSyntax? partialType)
    {
        // AncestorsAndSelf walks from the type outwards, so partialType is the innermost
        // declaration lacking "partial".
        partialType = typeSyntax.AncestorsAndSelf().OfType<TypeDeclarationSyntax>()
            .FirstOrDefault(type => !type.Modifiers.Any(SyntaxKind.PartialKeyword));
        return partialType is null;
    }
}
