/*
 * Produces the fields that hold JNI ids and the expressions that look them up on the proxy's
 * _javaType. Constructor ids get a plain static readonly field with no initializer, paired with a
 * separate lookup expression. Method ids sit in a Lazy field whose factory runs the lookup on
 * first use. Both kinds of lookup are built by GenerateGetIdInvocation.
 */
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Helpers;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using SF = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using SK = Microsoft.CodeAnalysis.CSharp.SyntaxKind;

namespace JavaInterop.SourceGenerator.JNI.Generators
{
    /// <summary>
    /// Writes the cached JNI method and constructor ids of a proxy type.
    /// </summary>
    internal static class JniHandleFieldGenerator
    {
        ////  private static readonly global::JavaInterop.JNI.JNITypes.JniMethod jniCtor_I;
        internal static FieldDeclarationSyntax GenerateJniCtorField(JavaProxyCtorDto ctorDto)
            => CodeGenHelpers.GenerateFieldDeclaration(JniNames.Types.JniMethod, JniNames.BuildJniCtorFieldName(ctorDto.CtorParameters.GetArray()), false,
                SK.PrivateKeyword, SK.StaticKeyword, SK.ReadOnlyKeyword);

        ////  _javaType!.GetMethodID("<init>", "(I)V")
        internal static ExpressionSyntax GenerateGetJniCtorIdInvocation(JavaProxyCtorDto ctorDto)
            => GenerateGetIdInvocation(JniNames.Methods.GetMethodID, JniNames.JniCtorMarker,
                JavaTypeHelpers.BuildJavaMethodSignature(ctorDto.CtorParameters.GetArray(), JavaTypeHelpers.VoidDto));

        ////  private static readonly global::System.Lazy<global::JavaInterop.JNI.JNITypes.JniMethod> jniname_I = new(() => _javaType!.GetMethodID("name", "(I)V"));
        internal static FieldDeclarationSyntax GenerateLazyJniMethodHandleField(JavaImportMethodDto methodDto)
        {
            // Handle type and lookup method are chosen from the same flag, since a static id is
            // fetched with GetStaticMethodID and held as JniStaticMethod.
            var handleType = methodDto.IsStatic ? JniNames.Types.JniStaticMethod : JniNames.Types.JniMethod;
            var getIdMethod = methodDto.IsStatic ? JniNames.Methods.GetStaticMethodID : JniNames.Methods.GetMethodID;
            // The signature comes from the parameters and the return type, e.g. Add(int, int)
            // returning int gives "(II)I".
            var getIdInvocation = GenerateGetIdInvocation(getIdMethod, methodDto.JavaMethodName,
                JavaTypeHelpers.BuildJavaMethodSignature(methodDto.Parameters.GetArray(), methodDto.ReturnType));

            // The Lazy delays the lookup until the first call reads Value, so _javaType must be
            // set by then.
            return (FieldDeclarationSyntax)SF.ParseMemberDeclaration(
                $"private static readonly {CodeGenHelpers.BuildLazyGenericSyntax(handleType)} {JniNames.BuildJniFieldName(methodDto)} = new(() => {getIdInvocation});")!;
        }

        /// <summary>
        /// Builds _javaType!.&lt;getIdMethod&gt;("name", "signature") as a syntax tree, with both
        /// strings passed as literal arguments.
        /// </summary>
        private static ExpressionSyntax GenerateGetIdInvocation(string getIdMethod, string javaName, string javaSignature)
            => SF.InvocationExpression(
                    SF.MemberAccessExpression(SK.SimpleMemberAccessExpression,
                        SF.PostfixUnaryExpression(SK.SuppressNullableWarningExpression, SF.IdentifierName(JniNames.Fields.JavaTypeField)), SF.IdentifierName(getIdMethod)))
                .WithArgumentList(SF.ArgumentList(SF.SeparatedList(new[]
                {
                    CodeGenHelpers.BuildStringArgument(javaName),
                    CodeGenHelpers.BuildStringArgument(javaSignature)
                })));
    }
}
