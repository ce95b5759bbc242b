/*
 * Converts interop type descriptions into JVM type descriptors, the notation JNI uses to look up
 * methods and fields. BuildJavaMethodSignature walks the parameters and the return type through
 * ToJavaTypeRepresentation. That method maps each JavaInteropType to a one-letter primitive code,
 * a java.lang String or Object descriptor, or an L...; class descriptor, and array types call back
 * into it for their element type. The two predicates classify JavaInteropType values for callers,
 * and VoidDto is a shared return-type description for methods that return void.
 */
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using System;
using System.Linq;
using System.Text;

namespace JavaInterop.SourceGenerator.Common.Helpers
{
    public static class JavaTypeHelpers
    {
        public static class TypeSignatures
        {
            public const string Boolean = "Z";
            public const string Byte = "B";
            public const string Char = "C";
            public const string Short = "S";
            public const string Int = "I";
            public const string Long = "J";
            public const string Float = "F";
            public const string Double = "D";
            public const string Void = "V";
            public const string String = "Ljava/lang/String;";
            public const string Object = "Ljava/lang/Object;";
            public const char ArrayTypePrefix = '[';
            public const string ObjectTypePrefix = "L";
            public const string ObjectTypeSuffix = ";";

            /// <summary>
            /// Turns a dotted Java name into a class descriptor, for example "com.example.Foo" into
            /// "Lcom/example/Foo;".
            /// </summary>
            public static string UserDefinedType(string javaFullTypeName)
                => ObjectTypePrefix + javaFullTypeName.Replace('.', '/') + ObjectTypeSuffix;

            /// <summary>
            /// Prefixes one '[' per dimension to the element descriptor: int[][] gives "[[I", and a
            /// one-dimensional array of com.example.Foo gives "[Lcom/example/Foo;". The element
            /// name is wrapped in ProxyTypeMetadata because the Class and Interface cases read it
            /// from there. A null name becomes "", and primitive element types ignore the metadata.
            /// </summary>
            public static string ArrayType(ArrayTypeMetadata arrayTypeMetadata)
                => new string(ArrayTypePrefix, arrayTypeMetadata.NumberDimensions) + ToJavaTypeRepresentation(arrayTypeMetadata.ElementType, new ProxyTypeMetadata(arrayTypeMetadata.NonPrimitiveElementJavaFullTypeName ?? ""));
        }

        /// <summary>
        /// Concatenates the parameter descriptors in order inside parentheses and appends the
        /// return descriptor. So (int, string) returning void becomes "(ILjava/lang/String;)V", and
        /// no parameters give "()" followed by the return part.
        /// </summary>
        public static string BuildJavaMethodSignature(MethodParameterDto[] parameterDtos, ParameterOrReturnTypeDto returnType)
        {
            StringBuilder stringBuilder = new StringBuilder("(");

            foreach (var parameterDto in parameterDtos)
            {
                stringBuilder.Append(ToJavaTypeRepresentation(parameterDto.ParameterType.Type, parameterDto.ParameterType.Metadata));
            }

            stringBuilder.Append(")");
            stringBuilder.Append(ToJavaTypeRepresentation(returnType.Type, returnType.Metadata));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Class and Interface require metadata to be ProxyTypeMetadata, and both array kinds
        /// require ArrayTypeMetadata. SystemString and StringProxy share the java.lang.String
        /// descriptor, while ObjectProxy maps to java.lang.Object.
        /// </summary>
        internal static string ToJavaTypeRepresentation(JavaInteropType javaInteropType, ParameterOrReturnTypeMetadata metadata)
        {
            return javaInteropType switch
            {
                JavaInteropType.Class => TypeSignatures.UserDefinedType((metadata as ProxyTypeMetadata).JavaFullTypeName),
                JavaInteropType.Interface => TypeSignatures.UserDefinedType((metadata as ProxyTypeMetadata).JavaFullTypeName),
                JavaInteropType.Void => TypeSignatures.Void,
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

        /// <summary>
        /// Enum counts as user-defined here, alongside Class and Interface.
        /// </summary>
        public static bool IsUserDefinedType(this JavaInteropType javaInteropType)
        {
            switch (javaInteropType)
            {
                case JavaInteropType.Class:
                case JavaInteropType.Interface:
                case JavaInteropType.Enum:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Void is included, so this covers exactly the nine kinds that map to a single-letter
        /// descriptor, not only the types that carry values.
        /// </summary>
        public static bool IsPrimitiveType(this JavaInteropType javaInteropType)
        {
            switch (javaInteropType)
            {
                case JavaInteropType.Void:
                case JavaInteropType.Bool:
                case JavaInteropType.Char:
                case JavaInteropType.SignedByte:
                case JavaInteropType.Short:
                case JavaInteropType.Int:
                case JavaInteropType.Long:
                case JavaInteropType.Float:
                case JavaInteropType.Double:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// A single static instance handed out to every caller that needs a void return type.
        /// </summary>
        public static readonly ParameterOrReturnTypeDto VoidDto = new ParameterOrReturnTypeDto(JavaInteropType.Void, "void", new PrimitiveTypeMetadata());
    }
}
