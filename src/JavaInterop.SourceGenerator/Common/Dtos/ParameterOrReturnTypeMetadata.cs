/*
 * Extra type details, told apart by subtype: primitives carry nothing, proxies carry a Java type
 * name, and arrays carry dimensions, element type and an optional element type name.
 */
namespace JavaInterop.SourceGenerator.Common.Dtos;

using Enums;

public abstract record ParameterOrReturnTypeMetadata;

public record PrimitiveTypeMetadata : ParameterOrReturnTypeMetadata;

public record ProxyTypeMetadata(string JavaFullTypeName) : ParameterOrReturnTypeMetadata;

public record ArrayTypeMetadata(int NumberDimensions, JavaInteropType ElementType, string? NonPrimitiveElementJavaFullTypeName) : ParameterOrReturnTypeMetadata;
