/*
 * Gives overloaded Java methods distinct C# method names by appending a compact code for each
 * parameter type to the method name. The private TypeSignatures mirrors the JVM descriptor letters
 * but swaps '[', 'L', ';' and '/' for '2', '1', '1' and '_', and it uses T and O for String and
 * Object. As a result, the type codes add no characters that are illegal in identifiers.
 * EncodeMethodName drives the encoding through ToCustomTypeRepresentation and falls back to a GUID
 * suffix when the name grows too long.
 */
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using System;
using System.Linq;
using System.Text;

namespace JavaInterop.SourceGenerator.Common.Helpers
{
    public static class MethodOverloadingHelpers
    {
        /// <summary>
        /// Upper bound, in bytes as counted by Encoding.Default, for an encoded name before it is
        /// replaced by the GUID form.
        /// </summary>
        const int _identifierNameMaxByteLength = 1023; 

        /// <summary>
        /// Overloads of the same method encode differently because parameter codes are appended in
        /// order: Foo() stays "Foo", Foo(int, string) becomes "Foo_IT" and Foo(com.example.Bar)
        /// becomes "Foo_1com_example_Bar1". Over the limit, the result is the name plus "_" and 32
        /// hex digits from a new GUID, so it differs on every call.
        /// </summary>
        public static string EncodeMethodName(string methodName, MethodParameterDto[] parameters)
        {
            StringBuilder stringBuilder = new StringBuilder(parameters.Length > 0 ? methodName + "_" : methodName);

            foreach (var param in parameters)
            {
                stringBuilder.Append(MethodOverloadingHelpers.ToCustomTypeRepresentation(param.ParameterType.Type, param.ParameterType.Metadata));
            }

            var result = stringBuilder.ToString();

            if (Encoding.Default.GetByteCount(result) <= _identifierNameMaxByteLength)
            {
                return result;
            }
            else
            {
                return methodName + "_" + Guid.NewGuid().ToString("N");
            }
        }
                
        private static class TypeSignatures
        {
            public const string Boolean = "Z";
            public const string Byte = "B";
            public const string Char = "C";
            public const string Short = "S";
            public const string Int = "I";
            public const string Long = "J";
            public const string Float = "F";
            public const string Double = "D";
            public const string String = "T";
            public const string Object = "O";
            public const char ArrayTypePrefix = '2';
            public const string ObjectTypePrefix = "1";
            public const string ObjectTypeSuffix = "1";

            /// <summary>
            /// The '1' on both sides delimits the dotted name, whose dots are turned into
            /// underscores.
            /// </summary>
            public static string UserDefinedType(string javaFullTypeName)
                => ObjectTypePrefix + javaFullTypeName.Replace('.', '_') + ObjectTypeSuffix;

            /// <summary>
            /// Repeats '2' once per dimension before the element code, so int[][] gives "22I". As
            /// in the JVM form, the element name travels in a ProxyTypeMetadata.
            /// </summary>
            public static string ArrayType(ArrayTypeMetadata arrayTypeMetadata)
                => new string(ArrayTypePrefix, arrayTypeMetadata.NumberDimensions) + MethodOverloadingHelpers.ToCustomTypeRepresentation(arrayTypeMetadata.ElementType, new ProxyTypeMetadata(arrayTypeMetadata.NonPrimitiveElementJavaFullTypeName ?? ""));
        }

        /// <summary>
        /// Uses the same mapping and metadata requirements as
        /// JavaTypeHelpers.ToJavaTypeRepresentation, except that Void throws
        /// InvalidOperationException because only parameter types are encoded here.
        /// </summary>
        internal static string ToCustomTypeRepresentation(JavaInteropType javaInteropType, ParameterOrReturnTypeMetadata metadata)
        {
            return javaInteropType switch
            {
                JavaInteropType.Class => TypeSignatures.UserDefinedType((metadata as ProxyTypeMetadata).JavaFullTypeName),
                JavaInteropType.Interface => TypeSignatures.UserDefinedType((metadata as ProxyTypeMetadata).JavaFullTypeName),
                JavaInteropType.Void => throw new InvalidOperationException("Void cannot be method parameter type"),
                JavaInteropType.Bool => TypeSignatures.Boolean,
                JavaInteropType.Char => TypeSignatures.Char,
                JavaInteropType.SignedByte => TypeSignatures.Byte,
                JavaInteropType.Short => TypeSignatures.Short,
                JavaInteropType.Int => TypeSignatures.Int,
                JavaInteropType.Long => TypeSignatures.Long,
                JavaInteropType.Float => TypeSignatures.Float,
                JavaInteropType.Double => TypeSignatures.Double,
                JavaInteropType.ObjectProxy => TypeSignatures.Object,
                JavaInteropType.SystemString => TypeSignatures.String,
                JavaInteropType.StringProxy => TypeSignatures.String,
                JavaInteropType.PrimitiveTypeArrayProxy => TypeSignatures.ArrayType(metadata as ArrayTypeMetadata),
                JavaInteropType.ObjectArrayProxy => TypeSignatures.ArrayType(metadata as ArrayTypeMetadata),
                JavaInteropType.Enum => throw new NotImplementedException(),
                JavaInteropType.Datetime => throw new NotImplementedException(),
                JavaInteropType.Decimal => throw new NotImplementedException(),
                JavaInteropType.Guid => throw new NotImplementedException(),
                JavaInteropType.IntPtr => throw new NotImplementedException(),
                JavaInteropType.UIntPtr => throw new NotImplementedException(),
                JavaInteropType.Nullable_T => throw new NotImplementedException(),
                _ => throw new NotImplementedException(),
            };
        }
    }
}
