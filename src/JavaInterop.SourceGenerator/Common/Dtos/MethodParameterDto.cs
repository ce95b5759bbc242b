/*
 * Pairs one method parameter's identifier with its type description, compared by value.
 */
namespace JavaInterop.SourceGenerator.Common.Dtos;

public record struct MethodParameterDto(ParameterOrReturnTypeDto ParameterType, string ParameterIdentifier);
