/*
 * Builds the immutable DTOs the generator works from, out of Roslyn symbols and syntax for proxy
 * classes, interfaces, imported methods and create methods. Every type builder gets its Java/C#
 * name pair from BuildProxyTypeIdentifier and wraps arrays in equatable array types. Class
 * modifiers pass through ProcessProxyClassModifiers, which ensures unsafe is present. For an
 * imported method it resolves the Java name, builds return and parameter DTOs, checks Panama
 * support, and picks the generation mode from that result and the usage option.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using JavaInterop.Common.Attributes;
using JavaInterop.SourceGenerator.Common;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using JavaInterop.SourceGenerator.Common.Helpers;
using JavaInterop.SourceGenerator.Dtos;
using JavaInterop.SourceGenerator.Extensions;
using JavaInterop.SourceGenerator.JNI;
using JavaInterop.SourceGenerator.Panama;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace JavaInterop.SourceGenerator.Helpers;
internal static class DtosFactory
{
    /// <summary>
    /// Produces a class that reuses the interface's Java name, modifiers without partial, and
    /// methods; it has no ctors and no interface list, and is flagged as inheriting directly from
    /// object.
    /// </summary>
    internal static JavaInstanceClassDto BuildInterfaceDefaultImplementationClassDto(this JavaInterfaceDto interfaceDto)
    {
        // For an interface in namespace A.B the name is "A.B." followed by the generated type
        // name; in the global namespace the prefix is empty.
        var defaultImplementationClassCsharpFullNameSpaceless = (interfaceDto.IsInGlobalNamespace ? "" : interfaceDto.CsharpContainingNamespace + ".") + JniNames.BuildDefaultInterfaceImplementationTypename(interfaceDto);

        return new JavaInstanceClassDto(
            new ProxyTypeIdentifier(interfaceDto.ProxyTypeIdentifier.JavaFullTypeName, defaultImplementationClassCsharpFullNameSpaceless),
            new EquatableArrayOfValueTypes<SyntaxKind>(interfaceDto.Modifiers.Where(mod => mod != SyntaxKind.PartialKeyword).ToArray()),
            interfaceDto.IsInGlobalNamespace,
            interfaceDto.JavaImportMethods,
            EquatableArray<JavaProxyCtorDto>.Empty,
            true,
            EquatableArray<string>.Empty);
    }



    /// <summary>
    /// A static symbol yields a JavaStaticClassDto, which ignores ctors and
    /// implementedInterfacesProxies; any other symbol yields a JavaInstanceClassDto carrying both.
    /// </summary>
    internal static JavaProxyTypeDto? BuildJavaProxyTypeDto(ITypeSymbol typeSymbol, ClassDeclarationSyntax classSyntax, JavaImportMethodDto[] methodDtos, JavaProxyCtorDto[] ctors,
        JavaClassProxyAttributeArguments classProxyAttributeArgs, string[] implementedInterfacesProxies)
    {
        return typeSymbol.IsStatic ? BuildJavaStaticClassDto(typeSymbol, classSyntax, methodDtos, classProxyAttributeArgs.JavaFullTypeName)
                        : BuildJavaInstanceClassDto(typeSymbol, classSyntax, methodDtos, ctors, classProxyAttributeArgs.JavaFullTypeName, implementedInterfacesProxies);
    }

    private static JavaInstanceClassDto BuildJavaInstanceClassDto(ITypeSymbol typeSymbol, ClassDeclarationSyntax classSyntax, JavaImportMethodDto[] methodDtos, JavaProxyCtorDto[] ctors,
         string javaTypeName, string[] implementedInterfacesProxies)
    {
        return new JavaInstanceClassDto(
            BuildProxyTypeIdentifier(typeSymbol, javaTypeName),
            new EquatableArrayOfValueTypes<SyntaxKind>(ProcessProxyClassModifiers(classSyntax.Modifiers).ToArray()),
            typeSymbol.ContainingNamespace.IsGlobalNamespace,
            new EquatableArray<JavaImportMethodDto>(methodDtos),
            new EquatableArray<JavaProxyCtorDto>(ctors),
            typeSymbol.InheritsDirectlySystemObject(),
            new EquatableArray<string>(implementedInterfacesProxies));
    }

    private static JavaStaticClassDto BuildJavaStaticClassDto(ITypeSymbol typeSymbol, ClassDeclarationSyntax classSyntax, JavaImportMethodDto[] methodDtos,
        string javaTypeName)
    {
        return new JavaStaticClassDto(
            BuildProxyTypeIdentifier(typeSymbol, javaTypeName),
            new EquatableArrayOfValueTypes<SyntaxKind>(ProcessProxyClassModifiers(classSyntax.Modifiers).ToArray()),
            typeSymbol.ContainingNamespace.IsGlobalNamespace,
            new EquatableArray<JavaImportMethodDto>(methodDtos));
    }

    /// <summary>
    /// Interface modifiers are copied unchanged, without the unsafe insertion done for classes, and
    /// the implementations list starts out empty.
    /// </summary>
    internal static JavaInterfaceDto BuildJavaInterfaceDto(ITypeSymbol typeSymbol, Microsoft.CodeAnalysis.CSharp.Syntax.InterfaceDeclarationSyntax classSyntax, JavaImportMethodDto[] methodDtos,
        string javaTypeName)
    {
        return new JavaInterfaceDto(
            BuildProxyTypeIdentifier(typeSymbol, javaTypeName),
            new EquatableArrayOfValueTypes<SyntaxKind>(classSyntax.Modifiers.Select(mod => mod.Kind()).ToArray()),
            typeSymbol.ContainingNamespace.IsGlobalNamespace,
            new EquatableArray<JavaImportMethodDto>(methodDtos),
            EquatableArray<ProxyTypeIdentifier>.Empty);
    }

    /// <summary>
    /// The Java name is resolved by CodeGenTypeHelpers from the attribute string and the symbol;
    /// the C# name is the symbol's display string.
    /// </summary>
    internal static ProxyTypeIdentifier BuildProxyTypeIdentifier(ITypeSymbol typeSymbol, string javaTypeName)
    {
        return new ProxyTypeIdentifier(CodeGenTypeHelpers.ResolveJavaFullTypeName(javaTypeName, typeSymbol), typeSymbol.ToDisplayString());
    }

    internal static JavaImportMethodDto BuildJavaImportMethodDto(this IMethodSymbol methodSymbol, MethodDeclarationSyntax methodSyntax, JavaImportAttributeArguments javaImportAttributeArgs, JniPanamaUsageOption jniPanamaUsageOption, bool isInterfaceMethod)
    {
        // Without an explicit Java name in the attribute, the C# name goes through TryStripProxy
        // and then has its first letter lowered, so GetValue, if left unstripped, becomes
        // getValue.
        var effectiveJavaMethodName = javaImportAttributeArgs.JavaMethodName ?? CommonNames.FirstLetterToLower(methodSyntax.Identifier.ValueText.TryStripProxy());

        var returnTypeDto = BuildTypeDto(methodSymbol.ReturnType);

        var paramDtos = BuildParameterDtos(methodSymbol, methodSyntax);
        // Panama support is judged from the return and parameter DTOs, so both must be built
        // before this call.
        var panamaFriendly = PanamaTypeHelpers.IsPanamaSupportedMethod(methodSymbol, returnTypeDto, paramDtos);
        var modifiers = methodSyntax.Modifiers.Select(mod => mod.Kind()).ToList();

        if (isInterfaceMethod && !modifiers.Any(mod => mod == SyntaxKind.PublicKeyword)) // interface methods lack public keyword. So let's add it explicitly
        {
            modifiers.Add(SyntaxKind.PublicKeyword);
        }

        // The encoded name is built from the Java name together with the parameter DTOs, so it
        // changes when the parameter list changes even if the Java name does not.
        return new JavaImportMethodDto(
                    methodSyntax.Identifier.ValueText,
                    effectiveJavaMethodName,
                    MethodOverloadingHelpers.EncodeMethodName(effectiveJavaMethodName, paramDtos),
                    new EquatableArrayOfValueTypes<SyntaxKind>(modifiers.ToArray()),
                    methodSymbol.IsStatic,
                    returnTypeDto,
                    new EquatableArray<MethodParameterDto>(paramDtos),
                    DetermineMethodGenerationMode(jniPanamaUsageOption, panamaFriendly, javaImportAttributeArgs.OptOutPanama));
    }

    internal static ParameterOrReturnTypeDto BuildTypeDto(ITypeSymbol typeSymbol)
    {
        return CodeGenTypeHelpers.BuildTypeDto(typeSymbol);
    }

    /// <summary>
    /// The create method's full modifier list and name are kept in StaticCreateMethodDto, and its
    /// parameters become the generated ctor's parameters.
    /// </summary>
    internal static JavaProxyCtorDto BuildJavaProxyCtorDto(this IMethodSymbol createMethodSymbol, MethodDeclarationSyntax createMethodSyntax)
    {
        var staticCreateMethodDetails =
            new StaticCreateMethodDto(
                new EquatableArrayOfValueTypes<SyntaxKind>(createMethodSyntax.Modifiers.Select(mod => mod.Kind()).ToArray()),
                createMethodSyntax.Identifier.ValueText);

        // the generated instance ctor will use all the modifiers except:
        // - static keyword because the code generator will not generate ctors of static classes, thus "static" keyword will interfere with correct compile of the generated file
        // - partial keyword, ctor is not shipped with body, so we want to get rid of the "partial" keyword in generated code
        var ctorModifiersArray = staticCreateMethodDetails.Modifiers.Where(mod => mod != SyntaxKind.StaticKeyword && mod != SyntaxKind.PartialKeyword).ToArray();

        return new JavaProxyCtorDto(
            new EquatableArray<MethodParameterDto>(BuildParameterDtos(createMethodSymbol, createMethodSyntax)),
            staticCreateMethodDetails,
            new EquatableArrayOfValueTypes<SyntaxKind>(ctorModifiersArray));
    }

    /// <summary>
    /// Modifiers keep their source order; if unsafe is missing it is placed first, so [public,
    /// partial] becomes [unsafe, public, partial].
    /// </summary>
    private static List<SyntaxKind> ProcessProxyClassModifiers(SyntaxTokenList modifiers)
    {
        var processedModifiers = modifiers.Select(mod => mod.Kind()).ToList();

        // proxy classes must carry the 'unsafe' keyword, so let's manually add it when missing
        if (!processedModifiers.Any(x => x == SyntaxKind.UnsafeKeyword))

        {
            processedModifiers.Insert(0, SyntaxKind.UnsafeKeyword);
        }

        return processedModifiers;
    }

    /// <summary>
    /// Any method that is not Panama-supported or opts out gets JniOnly whatever the option says;
    /// otherwise Jni maps to JniOnly and Panama to PanamaOnly. PanamaAndJni is never produced here,
    /// and other option values throw.
    /// </summary>
    private static MethodGenerationMode DetermineMethodGenerationMode(JniPanamaUsageOption jniPanamaUsageOption, bool isPanamaFriendly, bool panamaDisabledOnMethodLevel)
    {
        if (!isPanamaFriendly || panamaDisabledOnMethodLevel)
        {
            return MethodGenerationMode.JniOnly;
        }
        return jniPanamaUsageOption switch
        {
            JniPanamaUsageOption.Jni => MethodGenerationMode.JniOnly,
            JniPanamaUsageOption.Panama => MethodGenerationMode.PanamaOnly,
            _ => throw new NotImplementedException($"Not supported value of {nameof(JniPanamaUsageOption)}: {jniPanamaUsageOption}")
        };
    }

    /// <summary>
    /// Zip pairs symbol and syntax parameters by position and stops at the shorter list; each type
    /// comes from the symbol and each name from the syntax.
    /// </summary>
    internal static MethodParameterDto[] BuildParameterDtos(IMethodSymbol methodSymbol, MethodDeclarationSyntax methodSyntax)
    {
        return methodSymbol.Parameters.Zip(methodSyntax.ParameterList.Parameters,
                (symbol, syntax) => new MethodParameterDto(BuildTypeDto(symbol.Type), syntax.Identifier.ValueText))
        .ToArray();
    }

}
