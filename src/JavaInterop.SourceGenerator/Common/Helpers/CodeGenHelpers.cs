/*
 * Builds the small Roslyn syntax fragments that the generator reuses: string-literal and
 * member-access arguments, single-argument generic names, field declarations and an attribute
 * list. Each method returns a new node made through SyntaxFactory, and callers compose these nodes
 * into larger trees.
 */
using JavaInterop.SourceGenerator.Common.Dtos;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Linq;
using Microsoft.CodeAnalysis;
using SF = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using SK = Microsoft.CodeAnalysis.CSharp.SyntaxKind;

namespace JavaInterop.SourceGenerator.Common.Helpers
{
    public static class CodeGenHelpers
    {
        /// <summary>
        /// SF.Literal escapes the text, so argumentValue becomes a quoted C# string literal such as
        /// "java/lang/String".
        /// </summary>
        public static ArgumentSyntax BuildStringArgument(string argumentValue)
            => SF.Argument(SF.LiteralExpression(SK.StringLiteralExpression, SF.Literal(argumentValue)));

        /// <summary>
        /// Produces the argument lazyFieldName.Value, which reads the Value member of the named
        /// field at the call site.
        /// </summary>
        public static ArgumentSyntax BuildAccessLazyValueArgument(string lazyFieldName)
          => SF.Argument(SF.MemberAccessExpression(SK.SimpleMemberAccessExpression, SF.IdentifierName(lazyFieldName), SF.IdentifierName(CommonNames.Value)));

        /// <summary>
        /// Yields global::System.Lazy&lt;T&gt; with typeParameterName as its single type argument;
        /// GenerateSimpleGenericName builds the same shape for any generic name.
        /// </summary>
        public static GenericNameSyntax BuildLazyGenericSyntax(string typeParameterName)
                    => SF.GenericName(SF.Identifier(CommonNames.Lazy))
                        .WithTypeArgumentList(SF.TypeArgumentList(SF.SingletonSeparatedList<TypeSyntax>(SF.IdentifierName(typeParameterName))));
        
        /// <summary>
        /// Builds a field with no initializer. For example, ("Foo", "_foo", true, Private, Static)
        /// yields private static Foo? _foo; the modifiers are emitted in the order given, and none
        /// are emitted if the array is empty.
        /// </summary>
        public static FieldDeclarationSyntax GenerateFieldDeclaration(string typeName, string fieldName, bool shouldBeNullable, params SK[] modifiers)
        {
            TypeSyntax type = SF.IdentifierName(typeName);

            TypeSyntax nullableType = shouldBeNullable == false ? type : SF.NullableType(type);

            return SF.FieldDeclaration(
                   SF.VariableDeclaration(nullableType)
                       .WithVariables(
                           SF.SingletonSeparatedList(
                               SF.VariableDeclarator(
                                    SF.Identifier(fieldName)))))
                   .WithModifiers(
                       SF.TokenList(
                           modifiers.Select(mod => SF.Token(mod))
                       ));
        }

        /// <summary>
        /// Yields
        /// [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)],
        /// which hides the decorated member from IntelliSense completion lists.
        /// </summary>
        public static SyntaxList<AttributeListSyntax> GenerateEditorBrowsableNeverAttribute()
                    => SF.SingletonList(
                            SF.AttributeList(
                                SF.SingletonSeparatedList(
                                    SF.Attribute(SF.IdentifierName("global::System.ComponentModel.EditorBrowsable"))
                                        .WithArgumentList(
                                                SF.AttributeArgumentList(
                                                    SF.SingletonSeparatedList(
                                                        SF.AttributeArgument(
                                                             SF.MemberAccessExpression(SK.SimpleMemberAccessExpression, SF.IdentifierName("global::System.ComponentModel.EditorBrowsableState"), SF.IdentifierName("Never")))))))));

        public static GenericNameSyntax GenerateSimpleGenericName(string genericTypeName, string typeParameterName)
            => SF.GenericName(SF.Identifier(genericTypeName))
                .WithTypeArgumentList(
                    SF.TypeArgumentList(
                        SF.SingletonSeparatedList<TypeSyntax>(
                            SF.IdentifierName(typeParameterName))));
    }
}
