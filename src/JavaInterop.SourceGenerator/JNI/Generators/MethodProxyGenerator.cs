/*
 * Turns a Java import method into a body of three parts. Every parameter is converted to a
 * JniValue local, those locals are gathered into a span named args, and a Call…Method on the type
 * or the instance passes the lazily fetched method id with args. Primitive results are returned as
 * they are, strings come back through JavaLangStringProxy, and other results come back as the
 * typed proxy.
 */
using System.Linq;
using JavaInterop.SourceGenerator.Common;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using JavaInterop.SourceGenerator.Common.Extensions;
using JavaInterop.SourceGenerator.Common.Helpers;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using SF = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;

namespace JavaInterop.SourceGenerator.JNI.Generators
{
    /// <summary>
    /// Writes the body of a Java import method: its arguments as JNI values, the JNI call and the conversion of the result.
    /// </summary>
    internal static class MethodProxyGenerator
    {
        internal static MethodDeclarationSyntax GenerateMethodProxy(JavaImportMethodDto methodDto)
        {
            var parameters = methodDto.Parameters.GetArray();
            var body = SF.Block();
            // Null when there are no parameters, so no empty declaration is added.
            var argumentsDeclarations = MethodArgumentGenerator.GenerateArgumentsDeclarations(parameters);
            if (argumentsDeclarations != null)
            {
                body = body.AddStatements(argumentsDeclarations);
            }

            // Order matters: the span reads the __ locals, so their declaration must come first.
            return methodDto.ToMethodDeclaration(body.AddStatements(MethodArgumentGenerator.GenerateArgsSpan(parameters), GenerateJniCall(methodDto)));
        }

        ////  return _javaType.CallStaticIntMethod(jniname_I.Value, args);
        ////  return Instance.CallObjectMethod<global::Ns.FooProxy>(jniname_I.Value, args);
        private static StatementSyntax GenerateJniCall(JavaImportMethodDto methodDto)
        {
            // Static methods call through the class handle and instance methods through Instance,
            // which throws until the Java object is set.
            var target = methodDto.IsStatic ? JniNames.Fields.JavaTypeField : JniNames.Fields.Instance;
            // E.g. a static int method gives "_javaType.CallStaticIntMethod" and an instance proxy
            // method gives "Instance.CallObjectMethod".
            var jniMethod = $"{target}.Call{(methodDto.IsStatic ? "Static" : "")}{methodDto.ReturnType.ToPartOfJniMethodName()}Method";
            // Reading Value triggers the method id lookup on the first call.
            var arguments = $"({JniNames.BuildJniFieldName(methodDto)}.{CommonNames.Value}, {CommonNames.Args})";

            // Proxy type arguments are written without "?", so CounterProxy? becomes CounterProxy.
            // A null Java string gives null through the "?." before ToCsharpString.
            var call = methodDto.ReturnType.Type switch
            {
                var type when type.IsPrimitiveType() => jniMethod + arguments,
                JavaInteropType.SystemString => $"{jniMethod}<{JniNames.Types.JavaLangStringProxy}>{arguments}?.{JniNames.Methods.ToCsharpString}()",
                _ => $"{jniMethod}<{methodDto.ReturnType.ToTypeIdentifierSyntax().ToString().TrimEnd('?')}>{arguments}" // the type argument of a proxy constraint is not nullable
            };

            // A void method gets the call as a plain statement; any other method returns it.
            return SF.ParseStatement(methodDto.IsVoidMethod() ? $"{call};" : $"return {call};");
        }

        internal static class MethodArgumentGenerator
        {
            ////  global::JavaInterop.JNI.JNITypes.JniValue __a = new(a), __s = s is null ? ... : ...;
            internal static StatementSyntax? GenerateArgumentsDeclarations(MethodParameterDto[] parameters)
            {
                if (parameters.Length == 0)
                {
                    return null;
                }

                // One statement declares every local, e.g. "JniValue __a = new(a), __b = new(b);".
                var declarators = string.Join(", ", parameters.Select(parameter => $"{ArgumentName(parameter)} = {ToJniValue(parameter)}"));
                return SF.ParseStatement($"{JniNames.Types.JniValue} {declarators};");
            }

            ////  global::System.Span<global::JavaInterop.JNI.JNITypes.JniValue> args = stackalloc global::JavaInterop.JNI.JNITypes.JniValue[] { __a, __s };
            internal static LocalDeclarationStatementSyntax GenerateArgsSpan(MethodParameterDto[] parameters)
            {
                // With no parameters the span is Span.Empty rather than a stackalloc.
                var value = parameters.Length == 0
                    ? $"{JniNames.Types.JniValueSpan}.{CommonNames.Span_empty}"
                    : $"stackalloc {JniNames.Types.JniValue}[] {{ {string.Join(", ", parameters.Select(ArgumentName))} }}";

                return (LocalDeclarationStatementSyntax)SF.ParseStatement($"{JniNames.Types.JniValueSpan} {CommonNames.Args} = {value};");
            }

            /// <summary>
            /// The prefix keeps the local apart from the parameter it converts: a gives __a.
            /// </summary>
            private static string ArgumentName(MethodParameterDto parameter) => "__" + parameter.ParameterIdentifier;

            private static string ToJniValue(MethodParameterDto parameter)
            {
                var name = parameter.ParameterIdentifier;
                // Arms are tried in order, so the sbyte arm, which reinterprets the value as byte
                // (-1 becomes 255), comes before the generic primitive arm. Null strings and
                // proxies become JniValue.Null.
                return parameter.ParameterType.Type switch
                {
                    JavaInteropType.SignedByte => $"new {JniNames.Types.JniValue}((byte){name})",
                    var type when type.IsPrimitiveType() => $"new {JniNames.Types.JniValue}({name})",
                    JavaInteropType.SystemString => $"{name} is null ? {JniNames.Types.JniValue}.Null : {JniNames.Types.JavaString}.StringToJniValueLocal({name})",
                    _ => $"{name} is null ? {JniNames.Types.JniValue}.Null : {JniNames.Types.JavaProxyBase}.{JniNames.Methods.ProxyToJniValue}({name})"
                };
            }
        }
    }
}
