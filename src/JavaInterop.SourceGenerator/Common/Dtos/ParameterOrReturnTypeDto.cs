using JavaInterop.SourceGenerator.Common.Enums;

namespace JavaInterop.SourceGenerator.Common.Dtos;

// Arguments: https://docs.oracle.com/en/java/javase/19/docs/specs/jni/functions.html#calling-instance-methods
// Results:   https://docs.oracle.com/en/java/javase/19/docs/specs/jni/functions.html#calling-static-methods
public record struct ParameterOrReturnTypeDto(JavaInteropType Type, string CsharpFullTypeName, ParameterOrReturnTypeMetadata Metadata);
