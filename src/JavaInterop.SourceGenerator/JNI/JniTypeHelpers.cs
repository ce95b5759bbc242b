/*
 * Translates a parameter or return type's interop kind into the type word used in JNI method
 * names, so generated names can be built from a DTO's kind.
 */
using System;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using Microsoft.CodeAnalysis;

namespace JavaInterop.SourceGenerator.JNI
{
    public static class JniTypeHelpers
    {
        private const string Object = "Object";
        
        /// <summary>
        /// Primitive kinds map one to one (SignedByte gives "Byte", Bool gives "Boolean"); every
        /// other kind falls to the default arm and yields "Object".
        /// </summary>
        public static string ToPartOfJniMethodName(this ParameterOrReturnTypeDto typeDto) =>
            typeDto.Type switch
            {
                JavaInteropType.Void => "Void",
                JavaInteropType.Bool => "Boolean",
                JavaInteropType.Char => "Char",
                JavaInteropType.SignedByte => "Byte",
                JavaInteropType.Short => "Short",
                JavaInteropType.Int => "Int",
                JavaInteropType.Long => "Long",
                JavaInteropType.Float => "Float",
                JavaInteropType.Double => "Double",
                _ => Object
            };
    }
}
