using System.Linq;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using Microsoft.CodeAnalysis;

namespace JavaInterop.SourceGenerator.Panama;

/// <summary>
/// Decides which imported methods become Panama upcall stubs. bool and char are not in the list, so
/// a method using them fails this check; the Panama test expects such a method to be called through
/// JNI.
/// </summary>
internal static class PanamaTypeHelpers
{
    // Types that cross a Panama upcall stub as they are (blittable on both sides), and strings, passed as PanamaString.
    private static readonly JavaInteropType[] _panamaSupportedTypes =
    {
        JavaInteropType.SignedByte, JavaInteropType.Short, JavaInteropType.Int, JavaInteropType.Long,
        JavaInteropType.Float, JavaInteropType.Double, JavaInteropType.SystemString
    };

    /// <summary>
    /// A static method whose parameters and return type all cross an upcall stub can be called through Panama.
    /// </summary>
    internal static bool IsPanamaSupportedMethod(IMethodSymbol methodSymbol, ParameterOrReturnTypeDto returnTypeDto, MethodParameterDto[] paramDtos)
        => methodSymbol.IsStatic
           && (returnTypeDto.Type == JavaInteropType.Void || _panamaSupportedTypes.Contains(returnTypeDto.Type))
           && paramDtos.All(parameter => _panamaSupportedTypes.Contains(parameter.ParameterType.Type));
}
