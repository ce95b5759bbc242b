/*
 * Generates Panama versions of static Java imports. Each method gets a PanamaStub field, the
 * static constructor fills it from the Java class, method name and JNI signature, and the method
 * body casts the stub's address to an unmanaged function pointer and calls it. String arguments
 * are copied off heap before the call and freed after it, and a returned string is converted and
 * freed. The stub fields must be assigned in the static constructor before any generated method
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using JavaInterop.SourceGenerator.Common.Extensions;
using JavaInterop.SourceGenerator.Common.Helpers;
using JavaInterop.SourceGenerator.Helpers;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using SF = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;

namespace JavaInterop.SourceGenerator.Panama;

/// <summary>
/// Writes static Java import methods that call Java through a Panama upcall stub (a native function pointer) instead of JNI.
/// </summary>
internal static class PanamaJavaInteropGenerator
{
    private const string _panamaStub = "global::JavaInterop.Panama.PanamaStub";
    private const string _panamaString = "global::JavaInterop.Panama.PanamaString";
    private const string _panamaStringHelpers = "global::JavaInterop.Panama.PanamaStringHelpers";
    private const string _panamaCallbackHelpers = "global::JavaInterop.Panama.PanamaCallbackHelpers";

    /// <summary>
    /// E.g. "panamaadd_II". Methods with the same name share one field, which the static
    /// constructor groups by and assigns once from the first method of each group.
    /// </summary>
    private static string StubFieldName(JavaImportMethodDto methodDto) => "panama" + methodDto.MarshalledJavaName;

    // Panama methods need no shared members: each one has its stub field.
    public static MemberDeclarationSyntax[] GenerateClassPreamble(JavaStaticClassDto classDto) => Array.Empty<MemberDeclarationSyntax>();

    ////  panamaadd_II = global::JavaInterop.Panama.PanamaCallbackHelpers.BuildPanamaStub("pkg.Foo", "add", "(II)I");
    public static StatementSyntax[] GenerateBodyOfStaticCtor(JavaStaticClassDto classDto)
        => classDto.JavaImportMethods
            .Where(methodDto => methodDto.UsesPanama())
            .GroupBy(StubFieldName)
            .Select(group => SF.ParseStatement(
                $"{group.Key} = {_panamaCallbackHelpers}.BuildPanamaStub(\"{classDto.ProxyTypeIdentifier.JavaFullTypeName}\", \"{group.First().JavaMethodName}\", " +
                $"\"{JavaTypeHelpers.BuildJavaMethodSignature(group.First().Parameters.GetArray(), group.First().ReturnType)}\");"))
            .ToArray();

    ////  public static partial int Add(int a, int b)
    ////  {
    ////      return ((delegate* unmanaged<int, int, int>)panamaadd_II.Address)(a, b);
    ////  }
    public static MemberDeclarationSyntax[] GenerateMethod(JavaImportMethodDto methodDto, bool shouldGenerateField = true)
    {
        var members = new List<MemberDeclarationSyntax>();
        // Callers pass false when a method with the same stub name has already declared the field.
        if (shouldGenerateField)
        {
            members.Add(SF.ParseMemberDeclaration($"private static readonly {_panamaStub} {StubFieldName(methodDto)};")!);
        }

        var parameters = methodDto.Parameters.GetArray();
        // Each string argument becomes an off-heap PanamaString local; null becomes default, a
        // zero address.
        var stringParameters = parameters.Where(parameter => parameter.ParameterType.Type == JavaInteropType.SystemString).ToArray();
        var statements = stringParameters.Select(parameter =>
            $"var __{parameter.ParameterIdentifier} = {parameter.ParameterIdentifier} is null ? default({_panamaString}) : {_panamaStringHelpers}.AllocateStringOffHeap({parameter.ParameterIdentifier});");

        // Strings go in as their __ copies and other values as they are.
        var arguments = parameters.Select(parameter => parameter.ParameterType.Type == JavaInteropType.SystemString ? "__" + parameter.ParameterIdentifier : parameter.ParameterIdentifier);
        // E.g. Add(int, int) returning int casts to delegate* unmanaged<int, int, int>, and
        // Greet(string?) to delegate* unmanaged<PanamaString, PanamaString>.
        var call = $"(({ToPanamaSignature(methodDto).BuildUnmanagedPointerSyntax()}){StubFieldName(methodDto)}.Address)({string.Join(", ", arguments)})";
        // A zero address means Java returned null; the result is freed in finally even if
        // conversion throws.
        var callStatements = methodDto.ReturnType.Type switch
        {
            JavaInteropType.Void => new[] { $"{call};" },
            // the string Java returns is allocated off heap for C# to free
            JavaInteropType.SystemString => new[] { $"var __result = {call};", $"try {{ return __result.Address == 0 ? null : {_panamaStringHelpers}.ToCsharpString(__result); }} finally {{ __result.Free(); }}" },
            _ => new[] { $"return {call};" }
        };
        // With string arguments the call goes into try/finally, so every copy is freed even when
        // the call throws.
        var body = stringParameters.Length == 0
            ? callStatements
            : new[] { $"try {{ {string.Join(" ", callStatements)} }} finally {{ {string.Concat(stringParameters.Select(parameter => $"__{parameter.ParameterIdentifier}.Free(); "))}}}" };

        // The declaration comes from the original DTO, so the C# signature keeps string and only
        // the pointer type uses PanamaString.
        members.Add(methodDto.ToMethodDeclaration(SF.Block(statements.Concat(body).Select(statement => SF.ParseStatement(statement)))));
        return members.ToArray();
    }

    // Strings cross the stub as PanamaString (the address of an 8-byte length followed by UTF-16LE characters).
    private static JavaImportMethodDto ToPanamaSignature(JavaImportMethodDto methodDto)
    {
        // Only the C# type name changes; Type stays SystemString.
        ParameterOrReturnTypeDto ToPanamaType(ParameterOrReturnTypeDto type)
            => type.Type == JavaInteropType.SystemString ? type with { CsharpFullTypeName = _panamaString } : type;

        return methodDto with
        {
            ReturnType = ToPanamaType(methodDto.ReturnType),
            Parameters = new EquatableArray<MethodParameterDto>(methodDto.Parameters.Select(parameter => parameter with { ParameterType = ToPanamaType(parameter.ParameterType) }).ToArray())
        };
    }
}
