/*
 * Classifies methods by return type and turns the generator's method, parameter and constructor
 * records into Roslyn syntax. Small converters build on each other: a parameter's type becomes a
 * TypeSyntax, then a ParameterSyntax, then a list; modifier kinds become token lists; these
 * combine with a caller-supplied body into method, constructor and create-method declarations.
 */
using System.Linq;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using JavaInterop.SourceGenerator.Common.Helpers;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace JavaInterop.SourceGenerator.Common.Extensions;

public static class DtosExtensions
{
    /// <summary>
    /// Each Is...Method check looks only at the return type's JavaInteropType, so a method's
    /// parameters never affect how it is classified.
    /// </summary>
    public static bool IsVoidMethod(this JavaImportMethodDto method)
    {
        return method.ReturnType.Type == JavaInteropType.Void;
    }

    public static bool IsStringMethod(this JavaImportMethodDto method)
    {
        // Both plain System.String and the string proxy count as string returns, so callers treat
        // them alike.
        return method.ReturnType.Type == JavaInteropType.SystemString || method.ReturnType.Type == JavaInteropType.StringProxy;
    }

    public static bool IsObjectMethod(this JavaImportMethodDto method)
    {
        return method.ReturnType.Type == JavaInteropType.ObjectProxy;
    }

    public static bool IsInterfaceMethod(this JavaImportMethodDto method)
    {
        return method.ReturnType.Type == JavaInteropType.Interface;
    }

    public static bool IsMethodReturningUserDefinedClass(this JavaImportMethodDto method)
    {
        return method.ReturnType.Type == JavaInteropType.Class;
    }

    public static bool IsArrayMethod(this JavaImportMethodDto method)
    {
        return method.ReturnType.Type == JavaInteropType.PrimitiveTypeArrayProxy || method.ReturnType.Type == JavaInteropType.ObjectArrayProxy;
    }

    public static bool IsSealed(this JavaInstanceClassDto instanceClass)
    {
        // True when any of the class's modifiers is the sealed keyword; an empty modifier list
        // gives false.
        return instanceClass.Modifiers.Any(mod => mod == SyntaxKind.SealedKeyword);
    }

    public static ParameterSyntax ToParameterSyntax(this MethodParameterDto parameterDto)
    {
        return SyntaxFactory.Parameter(SyntaxFactory.Identifier(parameterDto.ParameterIdentifier)).WithType(parameterDto.ParameterType.ToTypeIdentifierSyntax());
    }

    public static TypeSyntax ToTypeIdentifierSyntax(this ParameterOrReturnTypeDto typeDto)
    {
        // For types reported as user-defined, the global:: prefix makes the name resolve from the
        // root namespace whatever the generated file's namespace or usings; other types are parsed
        // as is.
        return SyntaxFactory.ParseTypeName($"{(JavaTypeHelpers.IsUserDefinedType(typeDto.Type) ? "global::" : "")}{typeDto.CsharpFullTypeName}");
    }

    public static ArgumentSyntax ToArgumentSyntax(this MethodParameterDto parameterDto)
    {
        return SyntaxFactory.Argument(SyntaxFactory.IdentifierName(parameterDto.ParameterIdentifier));
    }

    public static ParameterListSyntax ToParameterListSyntax(this MethodParameterDto[] parameters)
    {
        // Parameters keep their array order; an empty array yields an empty list, printed as ().
        return SyntaxFactory.ParameterList(SyntaxFactory.SeparatedList(parameters.Select(parameter => parameter.ToParameterSyntax()).ToList()));
    }

    public static ArgumentListSyntax ToArgumentListSyntax(this MethodParameterDto[] parameters)
    {
        // Arguments are bare identifiers named after each parameter, forwarding them by position
        // in the same order.
        return SyntaxFactory.ArgumentList(SyntaxFactory.SeparatedList(parameters.Select(parameter => parameter.ToArgumentSyntax()).ToList()));
    }

    public static SyntaxTokenList ToSyntaxTokenList(this SyntaxKind[] syntaxes)
    {
        return SyntaxFactory.TokenList(syntaxes.Select(mod => SyntaxFactory.Token(mod)));
    }

    public static MethodDeclarationSyntax ToMethodDeclaration(this JavaImportMethodDto methodDto, BlockSyntax methodBody)
    {
        return SyntaxFactory.MethodDeclaration(methodDto.ReturnType.ToTypeIdentifierSyntax(), methodDto.CsharpMethodName)
            .WithModifiers(methodDto.Modifiers.GetArray().ToSyntaxTokenList())
            .WithParameterList(methodDto.Parameters.GetArray().ToParameterListSyntax())
            .WithBody(methodBody);
    }

    public static ConstructorDeclarationSyntax ToConstructorDeclaration(this JavaProxyCtorDto ctorDto, BlockSyntax constructorBody, string nonQualifiedCsharpTypeName)
    {
        // NewKeyword is dropped because C# does not allow the new modifier on a constructor
        // declaration.
        return SyntaxFactory.ConstructorDeclaration(SyntaxFactory.Identifier(nonQualifiedCsharpTypeName))
            .WithModifiers(ctorDto.CtorModifiers.Where(mod => mod != SyntaxKind.NewKeyword).ToArray().ToSyntaxTokenList())
            .WithParameterList(ctorDto.CtorParameters.GetArray().ToParameterListSyntax())
            .WithBody(constructorBody);
    }

    public static MethodDeclarationSyntax ToCreateMethodDeclaration(this JavaProxyCtorDto ctorDto, BlockSyntax createMethodBody, string nonQualifiedCsharpTypeName)
    {
        // The create method returns the unqualified type name and takes the constructor's
        // parameters; it reads CreateMethod.Value, so it needs a constructor that carries a create
        // method.
        return SyntaxFactory.MethodDeclaration(SyntaxFactory.ParseTypeName(nonQualifiedCsharpTypeName), ctorDto.CreateMethod.Value.MethodName)
            .WithModifiers(ctorDto.CreateMethod.Value.Modifiers.GetArray().ToSyntaxTokenList())
            .WithParameterList(ctorDto.CtorParameters.GetArray().ToParameterListSyntax())
            .WithBody(createMethodBody);
    }

    public static FunctionPointerParameterSyntax ToFunctionPointerTypeParameter(this ParameterOrReturnTypeDto typeDto)
    {
        // Unlike ToTypeIdentifierSyntax, no global:: prefix is added here; the full C# type name
        // is parsed as is.
        return SyntaxFactory.FunctionPointerParameter(SyntaxFactory.ParseTypeName(typeDto.CsharpFullTypeName));
    }

    public static FunctionPointerTypeSyntax BuildUnmanagedPointerSyntax(this JavaImportMethodDto methodDto)
    {
        var parameters = methodDto.Parameters.Select(parameter => parameter.ParameterType.ToFunctionPointerTypeParameter()).ToList();
        // The return type is appended after all parameters because a function pointer type lists
        // its return type last.
        parameters.Add(methodDto.ReturnType.ToFunctionPointerTypeParameter());

        // For example, parameters int and bool with a void return produce delegate* unmanaged<int,
        // bool, void>.
        return SyntaxFactory.FunctionPointerType()
            .WithCallingConvention(SyntaxFactory.FunctionPointerCallingConvention(SyntaxFactory.Token(SyntaxKind.UnmanagedKeyword)))
            .WithParameterList(SyntaxFactory.FunctionPointerParameterList(SyntaxFactory.SeparatedList(parameters)));
    }
}
