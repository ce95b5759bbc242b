/*
 * Names a static create method and lists its modifiers as SyntaxKind values.
 */
using Microsoft.CodeAnalysis.CSharp;

namespace JavaInterop.SourceGenerator.Common.Dtos;

public record struct StaticCreateMethodDto(EquatableArrayOfValueTypes<SyntaxKind> Modifiers, string MethodName);
