using JavaInterop.SourceGenerator.Common.Dtos;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Linq;
using Microsoft.CodeAnalysis;
using por = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using K = Microsoft.CodeAnalysis.CSharp.SyntaxKind;

namespace JavaInterop.SourceGenerator.Common.Helpers
{
    public static class CodeGenHelpers
    {
        public static ArgumentSyntax BuildStringArgument(string argumentValue)
            => por.Argument(por.LiteralExpression(K.StringLiteralExpression, por.Literal(argumentValue)));

        public static ArgumentSyntax BuildAccessLazyValueArgument(string lazyFieldName)
          => por.Argument(por.MemberAccessExpression(K.SimpleMemberAccessExpression, por.IdentifierName(lazyFieldName), por.IdentifierName(CommonNames.Value)));

        public static GenericNameSyntax BuildLazyGenericSyntax(string typeParameterName)
                    => por.GenericName(por.Identifier(CommonNames.Lazy))
                        .WithTypeArgumentList(por.TypeArgumentList(por.SingletonSeparatedList<TypeSyntax>(por.IdentifierName(typeParameterName))));
        
        public static FieldDeclarationSyntax GenerateFieldDeclaration(string typeName, string fieldName, bool shouldBeNullable, params K[] modifiers)
        {
            TypeSyntax type = por.IdentifierName(typeName);

            TypeSyntax nullableType = shouldBeNullable == false ? type : por.NullableType(type);

            return por.FieldDeclaration(
                   por.VariableDeclaration(nullableType)
                       .WithVariables(
                           por.SingletonSeparatedList(
                               por.VariableDeclarator(
                                    por.Identifier(fieldName)))))
                   .WithModifiers(
                       por.TokenList(
                           modifiers.Select(mod => por.Token(mod))
                       ));
        }

        public static SyntaxList<AttributeListSyntax> GenerateEditorBrowsableNeverAttribute()
                    => por.SingletonList(
                            por.AttributeList(
                                por.SingletonSeparatedList(
                                    por.Attribute(por.IdentifierName("global::System.ComponentModel.EditorBrowsable"))
                                        .WithArgumentList(
                                                por.AttributeArgumentList(
                                                    por.SingletonSeparatedList(
                                                        por.AttributeArgument(
                                                             por.MemberAccessExpression(K.SimpleMemberAccessExpression, por.IdentifierName("global::System.ComponentModel.EditorBrowsableState"), por.IdentifierName("Never")))))))));

        public static GenericNameSyntax GenerateSimpleGenericName(string genericTypeName, string typeParameterName)
            => por.GenericName(por.Identifier(genericTypeName))
                .WithTypeArgumentList(
                    por.TypeArgumentList(
                        por.SingletonSeparatedList<TypeSyntax>(
                            por.IdentifierName(typeParameterName))));
    }
}
