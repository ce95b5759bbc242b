/*
 * Builds the Roslyn syntax for JNI-backed C# proxies: static-class members, instance-class proxy
 * declarations, interface proxies and their default implementation classes.
 * GenerateInstanceClassProxy does most of the assembly. It emits a static constructor whose body
 * comes from GenerateBodyOfStaticCtor, then the preamble, the explicit GetJavaType implementation,
 * one proxy per imported method, three members per Java constructor and the base list. The static
 * constructor's assignment to the _javaType field is the shared state that both GetJavaType and
 * the JavaTypeName property read later. Interface default implementations reuse the instance-class
 * path and add the interface to the base list.
 */
using JavaInterop.SourceGenerator.Common;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Extensions;
using JavaInterop.SourceGenerator.Common.Helpers;
using JavaInterop.SourceGenerator.JNI.Generators;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using static System.Net.Mime.MediaTypeNames;

namespace JavaInterop.SourceGenerator.JNI;

public static partial class JniJavaInteropGenerator
{
    /// <summary>
    /// Builds the static constructor's statements. The first statement always assigns _javaType a
    /// new JavaType made from the Java full type name with dots changed to slashes, so
    /// "java.lang.String" becomes "java/lang/String", the JNI internal form. Only instance-class
    /// DTOs then get one expression statement per constructor-field assignment from CtorGenerator.
    /// A plain static class gets just the single assignment.
    /// </summary>
    public static StatementSyntax[] GenerateBodyOfStaticCtor(JavaStaticClassDto classDto)
    {
        List<StatementSyntax> statements = new();
        var initClassStatement = SyntaxFactory.ExpressionStatement(SyntaxFactory.AssignmentExpression(
                SyntaxKind.SimpleAssignmentExpression,
                SyntaxFactory.IdentifierName(JniNames.Fields.JavaTypeField),
                SyntaxFactory.ObjectCreationExpression(SyntaxFactory.ParseTypeName(JniNames.Types.JavaType),
                    SyntaxFactory.ArgumentList(
                        SyntaxFactory.SingletonSeparatedList(SyntaxFactory.Argument(
                            SyntaxFactory.LiteralExpression(SyntaxKind.StringLiteralExpression, SyntaxFactory.Literal(
                                classDto.ProxyTypeIdentifier.JavaFullTypeName.Replace('.', '/')
                            ))))), null
                )));
        statements.Add(initClassStatement);
        if (classDto is JavaInstanceClassDto instanceClassDto)
        {
            var ctorFieldsInitializations = CtorGenerator.GenerateJniCtorFieldsInitializations(instanceClassDto.Ctors.GetArray())
                .Select(assignment => SyntaxFactory.ExpressionStatement(assignment)).ToList();
            statements.AddRange(ctorFieldsInitializations);
        }
        return statements.ToArray();
    }

    /// <summary>
    /// Every class gets the _javaType field and the static JavaTypeName property. Instance classes
    /// also get the Java-object property members and the utility constructors from CtorGenerator.
    /// The initial capacity of 2 covers only the static case.
    /// </summary>
    public static MemberDeclarationSyntax[] GenerateClassPreamble(JavaStaticClassDto classDto)
    {
        List<MemberDeclarationSyntax> preamble = new(2);
        preamble.Add(GenerateJavaTypeField());
        preamble.Add(GenerateGetJavaTypeNameProperty(classDto));
        if (classDto is JavaInstanceClassDto instanceClassDto)
        {
            preamble.AddRange(GenerateJavaObjectProperty());
            var utilityCtors = CtorGenerator.GenerateUtilityCtors(instanceClassDto);
            preamble.AddRange(utilityCtors);
        }
        return preamble.ToArray();
    }

    /// <summary>
    /// For one Java constructor, returns three members in this order: the JNI constructor handle
    /// field, the C# constructor and the create method. Both generated methods are named or typed
    /// with the non-qualified C# type name.
    /// </summary>
    public static MemberDeclarationSyntax[] GenerateCtor(JavaProxyCtorDto ctorDto, string nonQualifiedCsharpTypeName)
    {
        var ctorField = JniHandleFieldGenerator.GenerateJniCtorField(ctorDto);
        var ctor = CtorGenerator.GenerateCtorDeclaration(ctorDto, nonQualifiedCsharpTypeName);
        var ctorGenerationMethod = CtorGenerator.GenerateCtorCreateMethod(ctorDto, nonQualifiedCsharpTypeName);

        return new MemberDeclarationSyntax[] { ctorField, ctor, ctorGenerationMethod };
    }

    /// <summary>
    /// Emits a static explicit implementation of IJavaProxy&lt;T&gt;.GetJavaType, where T is the
    /// proxy's full C# name. It takes a JniInternalMarker parameter and returns the _javaType
    /// field. The EditorBrowsable-never attribute keeps the method out of IDE completion lists.
    /// </summary>
    static MethodDeclarationSyntax GenerateGetJavaTypeMethod(ProxyTypeIdentifier proxyTypeIdentifier)
    {
        return SyntaxFactory.MethodDeclaration(SyntaxFactory.IdentifierName(JniNames.Types.JavaType), $"GetJavaType")
             .WithModifiers(SyntaxFactory.TokenList(SyntaxFactory.Token(SyntaxKind.StaticKeyword)))
             .WithAttributeLists(CodeGenHelpers.GenerateEditorBrowsableNeverAttribute())
             .WithExplicitInterfaceSpecifier(SyntaxFactory.ExplicitInterfaceSpecifier(
                    CodeGenHelpers.GenerateSimpleGenericName(JniNames.Types.IJavaProxy, proxyTypeIdentifier.CsharpFullTypeName)))
             .WithParameterList(SyntaxFactory.ParameterList(
                 SyntaxFactory.SingletonSeparatedList(SyntaxFactory.Parameter(
                     SyntaxFactory.Identifier(JniNames.Params.Marker))
                     .WithType(SyntaxFactory.IdentifierName(JniNames.Types.JniInternalMarker)))))
             .WithBody(SyntaxFactory.Block(
                 SyntaxFactory.SingletonList((StatementSyntax)SyntaxFactory.ReturnStatement(SyntaxFactory.IdentifierName(JniNames.Fields.JavaTypeField)))));
    }

    static PropertyDeclarationSyntax GenerateGetJavaTypeNameProperty(JavaStaticClassDto classDto)
    {
        // This compares exact runtime types, not `is`. Only a DTO whose type is exactly
        // JavaStaticClassDto counts as static, and any derived DTO, such as an instance class,
        // gets the `new` modifier. That modifier lets the property hide a same-named member from a
        // base proxy class.
        bool isStaticProxy = classDto.GetType() == typeof(JavaStaticClassDto);
        var modifiers = new List<SyntaxToken>(2)
        {
            SyntaxFactory.Token(SyntaxKind.PublicKeyword),
            SyntaxFactory.Token(SyntaxKind.StaticKeyword)
        };
        if (!isStaticProxy)
        {
            modifiers.Add(SyntaxFactory.Token(SyntaxKind.NewKeyword));
        }
        // The property is expression-bodied and reads _javaType.TypeName, so its value depends on
        // the static constructor having assigned _javaType first.
        return SyntaxFactory.PropertyDeclaration(SyntaxFactory.PredefinedType(SyntaxFactory.Token(SyntaxKind.StringKeyword)), $"{JniNames.Fields.JavaTypeName}")
             .WithModifiers(SyntaxFactory.TokenList(modifiers))
             .WithExpressionBody(SyntaxFactory.ArrowExpressionClause(
                 SyntaxFactory.MemberAccessExpression(SyntaxKind.SimpleMemberAccessExpression,
                     SyntaxFactory.IdentifierName(JniNames.Fields.JavaTypeField),
                     SyntaxFactory.IdentifierName(JniNames.Fields.TypeName))))
             .WithSemicolonToken(SyntaxFactory.Token(SyntaxKind.SemicolonToken));
    }

    /// <summary>
    /// Returns the proxy from MethodProxyGenerator. When shouldGenerateField is true, the proxy is
    /// preceded by a lazy JNI method-handle field. Callers pass false when a method with the same
    /// marshalled name has already emitted its field, which avoids a duplicate field declaration in
    /// the class.
    /// </summary>
    public static MemberDeclarationSyntax[] GenerateMethod(JavaImportMethodDto methodDto, bool shouldGenerateField = true)
    {
        List<MemberDeclarationSyntax> members = new List<MemberDeclarationSyntax>();
        if (shouldGenerateField)
        {
            var lazyMethodIdFieldDeclaration = JniHandleFieldGenerator.GenerateLazyJniMethodHandleField(methodDto);
            members.Add(lazyMethodIdFieldDeclaration);
        }
        var methodDeclaration = MethodProxyGenerator.GenerateMethodProxy(methodDto);
        members.Add(methodDeclaration);
        return members.ToArray();
    }

    /// <summary>
    /// The result always implements IJavaProxy&lt;T&gt;, with T the non-qualified C# type name.
    /// When InheritsDirectlySystemObject is true, JavaLangObjectProxy is also listed, placed first,
    /// because a C# base class must come before interfaces. Otherwise only the interface is listed.
    /// </summary>
    public static BaseListSyntax GenerateJniBaseList(JavaInstanceClassDto classDto)
    {
        var baseTypeSyntax = SyntaxFactory.SimpleBaseType(
            SyntaxFactory.GenericName(SyntaxFactory.Identifier(JniNames.Types.IJavaProxy))
            .WithTypeArgumentList(SyntaxFactory.TypeArgumentList(
                SyntaxFactory.SingletonSeparatedList((TypeSyntax)SyntaxFactory.IdentifierName(classDto.CsharpNonQualifiedTypeName)))));

        if (!classDto.InheritsDirectlySystemObject)
        {
            return SyntaxFactory.BaseList(SyntaxFactory.SingletonSeparatedList<BaseTypeSyntax>(baseTypeSyntax));
        }

        var javaLangObjectBaseType = SyntaxFactory.SimpleBaseType(SyntaxFactory.IdentifierName(JniNames.Types.JavaLangObjectProxy));
        // Building a separated list from nodes and tokens needs the comma token placed explicitly
        // between the two base types.
        return SyntaxFactory.BaseList(SyntaxFactory.SeparatedList<BaseTypeSyntax>(new SyntaxNodeOrToken[] {
                javaLangObjectBaseType,
                SyntaxFactory.Token(SyntaxKind.CommaToken),
                baseTypeSyntax}));
    }

    public static ClassDeclarationSyntax GenerateInstanceClassProxy(JavaInstanceClassDto typeDto)
    {
        // This is the proxy's static constructor. Static constructors take no access modifier, so
        // only `static` is set.
        var privateCtor = SyntaxFactory.ConstructorDeclaration(typeDto.CsharpNonQualifiedTypeName)
           .WithModifiers(SyntaxFactory.TokenList(SyntaxFactory.Token(SyntaxKind.StaticKeyword)))
           .WithBody(SyntaxFactory.Block(GenerateBodyOfStaticCtor(typeDto)));

        var preamble = GenerateClassPreamble(typeDto);
        var members = new List<MemberDeclarationSyntax>(1 + preamble.Length);
        members.AddRange(preamble);
        members.Add(GenerateGetJavaTypeMethod(typeDto.ProxyTypeIdentifier));
        HashSet<string> existingMethods = new(StringComparer.Ordinal);
        foreach(var method in typeDto.JavaImportMethods)
        {
            // HashSet.Add returns false for a MarshalledJavaName already seen, so only the first
            // method with that name emits the handle field. For example, two methods marshalled as
            // "foo" give one field and two proxies.
            bool shouldGenerateField = existingMethods.Add(method.MarshalledJavaName);
            var methodMembers = GenerateMethod(method, shouldGenerateField);
            members.AddRange(methodMembers);
        }
        foreach (var ctor in typeDto.Ctors)
        {
            members.AddRange(GenerateCtor(ctor, typeDto.CsharpNonQualifiedTypeName));
        }
        // The class modifiers come from the DTO. The static constructor is added before the other
        // members, so it appears first in the generated class.
        return SyntaxFactory.ClassDeclaration(SyntaxFactory.Identifier(typeDto.CsharpNonQualifiedTypeName))
            .WithModifiers(typeDto.Modifiers.GetArray().ToSyntaxTokenList())
            .WithBaseList(GenerateJniBaseList(typeDto))
            .AddMembers(privateCtor)
            .AddMembers(members.ToArray());
    }

    /// <summary>
    /// Builds the C# interface for a Java interface, extending IJavaInterface&lt;T&gt; with T the
    /// full C# name. Its members come from InterfaceGenerator plus the shared GetJavaType method,
    /// and they appear in the order of the AddMembers calls.
    /// </summary>
    public static InterfaceDeclarationSyntax GenerateInterfaceProxy(JavaInterfaceDto interfaceDto)
    {
        return SyntaxFactory.InterfaceDeclaration(SyntaxFactory.Identifier(interfaceDto.CsharpNonQualifiedTypeName))
            .WithModifiers(interfaceDto.Modifiers.GetArray().ToSyntaxTokenList())
            .WithBaseList(SyntaxFactory.BaseList(
                SyntaxFactory.SingletonSeparatedList((BaseTypeSyntax)SyntaxFactory.SimpleBaseType(SyntaxFactory.GenericName(SyntaxFactory.Identifier(JniNames.Types.IJavaInterface))
                .WithTypeArgumentList(SyntaxFactory.TypeArgumentList(
                    SyntaxFactory.SingletonSeparatedList((TypeSyntax)SyntaxFactory.IdentifierName(interfaceDto.ProxyTypeIdentifier.CsharpFullTypeName))))))))

            .AddMembers(InterfaceGenerator.GenerateImplementationsDictionary(interfaceDto))
            .AddMembers(InterfaceGenerator.GenerateJavaTypeField(interfaceDto))
            .AddMembers(InterfaceGenerator.GenerateDefaultInterfaceImplementationField(interfaceDto))
            .AddMembers(GenerateGetJavaTypeMethod(interfaceDto.ProxyTypeIdentifier))
            .AddMembers(InterfaceGenerator.GenerateGetProxyTypeRecordMethod(interfaceDto))
            .AddMembers(InterfaceGenerator.GenerateCreateProxyInstanceMethod(interfaceDto))
            .AddMembers(InterfaceGenerator.CreateCreateProxyInstanceForInterfaceMethod(interfaceDto));
    }

    /// <summary>
    /// Reuses the instance-class generator for the default-implementation DTO. It then appends the
    /// global-qualified interface to the base list, after IJavaProxy and, when present,
    /// JavaLangObjectProxy.
    /// </summary>
    public static ClassDeclarationSyntax GenerateInterfaceDefaultImplementation(JavaInterfaceDto interfaceDto, JavaInstanceClassDto defaultInterfaceClassProxyDto)
    {
        return GenerateInstanceClassProxy(defaultInterfaceClassProxyDto).AddBaseListTypes(
            SyntaxFactory.SimpleBaseType(SyntaxFactory.IdentifierName("global::" + interfaceDto.ProxyTypeIdentifier.CsharpFullTypeName)));
    }
}
