/*
 * Holds one method's mapping data for generation; its equatable array fields give the record value
 * equality, so identical descriptions compare equal.
 */
using JavaInterop.SourceGenerator.Common.Enums;
using Microsoft.CodeAnalysis.CSharp;

namespace JavaInterop.SourceGenerator.Common.Dtos;

public record JavaImportMethodDto(
    string CsharpMethodName,
    string JavaMethodName,
    string MarshalledJavaName,
    EquatableArrayOfValueTypes<SyntaxKind> Modifiers,
    bool IsStatic,
    ParameterOrReturnTypeDto ReturnType,
    EquatableArray<MethodParameterDto> Parameters,
    MethodGenerationMode MethodGenerationMode
);
