/*
 * Describes a proxy constructor: its parameters, its modifiers as SyntaxKind values, and an
 * optional static create method.
 */
using Microsoft.CodeAnalysis.CSharp;
using static Microsoft.CodeAnalysis.CSharp.SyntaxKind;

namespace JavaInterop.SourceGenerator.Common.Dtos;

public record JavaProxyCtorDto(EquatableArray<MethodParameterDto> CtorParameters, StaticCreateMethodDto? CreateMethod, EquatableArrayOfValueTypes<SyntaxKind> CtorModifiers);
