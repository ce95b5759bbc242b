/*
 * Classifies Roslyn type symbols for Java interop code generation and turns them into parameter or
 * return type descriptions. IsSupportedJavaType checks a type and reports why it is rejected.
 * BuildTypeDto classifies the type with ToJavaInteropType, then attaches primitive, array or proxy
 * metadata. Array metadata is found by walking the single generic argument of nested array proxies
 * and counting dimensions until a primitive array or a non-array element is reached. Java names
 * come from proxy attribute arguments or from the C# name, with the package part lowercased; the
 * class is static and holds no state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JavaInterop.SourceGenerator.Common;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using JavaInterop.SourceGenerator.Common.Helpers;
using JavaInterop.SourceGenerator.Diagnostics;
using JavaInterop.SourceGenerator.Extensions;
using JavaInterop.SourceGenerator.Helpers;
using JavaInterop.SourceGenerator.JNI;
using Microsoft.CodeAnalysis;

namespace JavaInterop.SourceGenerator.Helpers
{
    internal static class CodeGenTypeHelpers
    {
        /// <summary>
        /// Returns true with reason null for the listed primitives, string and void; reason is
        /// non-null whenever false is returned, as NotNullWhen declares. Classes go through
        /// IsSupportedClassType, interfaces need the interface proxy attribute, and enums
        /// (SpecialType.None with TypeKind.Enum) fall to the inner default arm and get
        /// UnsupportedType.
        /// </summary>
        public static bool IsSupportedJavaType(this ITypeSymbol typeSymbol,
            [NotNullWhen(returnValue: false)] out UnsupportedTypeReason? reason)
        {
            // Each arm writes default(UnsupportedTypeReason?) rather than null so every arm has
            // the same tuple type.
            var (isSupported, reasonOfNotSupported) = typeSymbol.SpecialType switch
            {
                SpecialType.System_Boolean => (true, default(UnsupportedTypeReason?)),
                SpecialType.System_Char => (true, default(UnsupportedTypeReason?)),
                // must be sbyte
                SpecialType.System_SByte => (true, default(UnsupportedTypeReason?)),
                // must be short
                SpecialType.System_Int16 => (true, default(UnsupportedTypeReason?)),
                // must be int
                SpecialType.System_Int32 => (true, default(UnsupportedTypeReason?)),
                // must be long
                SpecialType.System_Int64 => (true, default(UnsupportedTypeReason?)),
                SpecialType.System_Single => (true, default(UnsupportedTypeReason?)),
                SpecialType.System_Double => (true, default(UnsupportedTypeReason?)),
                SpecialType.System_String => (true, default(UnsupportedTypeReason?)),
                SpecialType.System_Object => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Void => (true, default(UnsupportedTypeReason?)),

                SpecialType.None => typeSymbol.TypeKind switch
                {
                    // class should have appropriate attribute
                    TypeKind.Class => typeSymbol.IsSupportedClassType(),
                    // interface should have appropriate attribute
                    TypeKind.Interface => typeSymbol.IsAnnotatedByAttribute(Names._javaInterfaceProxyAttributeFullName)
                        ? (true, default(UnsupportedTypeReason?))
                        : (false, UnsupportedTypeReason.LacksAnnotation),
                    _ => (false, UnsupportedTypeReason.UnsupportedType)
                },

                SpecialType.System_Delegate => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_MulticastDelegate => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_ValueType => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Enum => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Nullable_T => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Array => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Collections_IEnumerable => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Collections_Generic_IEnumerable_T => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Collections_Generic_IList_T => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Collections_Generic_ICollection_T => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Collections_Generic_IEnumerator_T =>
                    (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Collections_Generic_IReadOnlyList_T =>
                    (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Collections_Generic_IReadOnlyCollection_T =>
                    (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Runtime_CompilerServices_RuntimeFeature =>
                    (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Runtime_CompilerServices_PreserveBaseOverridesAttribute => (false,
                    UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_IDisposable => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_Byte => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_UInt16 => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_UInt32 => (false, UnsupportedTypeReason.UnsupportedType),
                SpecialType.System_UInt64 => (false, UnsupportedTypeReason.UnsupportedType),
                _ => (false, UnsupportedTypeReason.UnsupportedType)
            };
            reason = reasonOfNotSupported;
            return isSupported;
        }

        /// <summary>
        /// Order matters: primitives and both array kinds are handled before
        /// DetermineJavaFullTypeNameOfNonArrayType, which throws for array kinds. For example, int
        /// maps to Int and gets PrimitiveTypeMetadata, with "int" kept as the C# type text.
        /// </summary>
        public static ParameterOrReturnTypeDto BuildTypeDto(ITypeSymbol typeSymbol)
        {
            // ToJavaInteropType throws for types such as object, byte or ulong rather than
            // returning a failure value.
            var javaInteropType = ToJavaInteropType(typeSymbol);
            var csharpType = typeSymbol.ToDisplayString();

            if (javaInteropType.IsPrimitiveType())
                return new ParameterOrReturnTypeDto(javaInteropType, csharpType, new PrimitiveTypeMetadata());

            // Primitive array proxies get their metadata directly from their single type argument.
            if (javaInteropType == JavaInteropType.PrimitiveTypeArrayProxy)
                return new ParameterOrReturnTypeDto(javaInteropType, csharpType, ResolvePrimitiveArrayMetadata(typeSymbol));
            
            // Object array proxies may nest further arrays; ResolveObjectArrayMetadata counts
            // those levels.
            if (javaInteropType == JavaInteropType.ObjectArrayProxy)
                return new ParameterOrReturnTypeDto(javaInteropType, csharpType, ResolveObjectArrayMetadata(typeSymbol));
            
            // The remaining kinds (classes, interfaces, object and string proxies, string, void)
            // all get a single Java full type name.
            var javaFullTypeName = DetermineJavaFullTypeNameOfNonArrayType(javaInteropType, typeSymbol);
            
            return new ParameterOrReturnTypeDto(javaInteropType, csharpType,
                new ProxyTypeMetadata(javaFullTypeName));
        }

        /// <summary>
        /// Maps a symbol to its JavaInteropType, throwing NotSupportedException or
        /// NotImplementedException for types it cannot map.
        /// </summary>
        private static JavaInteropType ToJavaInteropType(ITypeSymbol typeSymbol)
        {
            // The proxy base type checks run only for SpecialType.None and take precedence over
            // the TypeKind switch below, so a proxy type is never reported as a plain Class or
            // Interface.
            if (typeSymbol.SpecialType == SpecialType.None)
            {
                if (typeSymbol.IsObjectProxy())
                    return JavaInteropType.ObjectProxy;

                if (typeSymbol.IsStringProxy())
                    return JavaInteropType.StringProxy;

                if (typeSymbol.IsPrimitiveArrayProxyType())
                    return JavaInteropType.PrimitiveTypeArrayProxy;

                if (typeSymbol.IsObjectArrayProxy())
                    return JavaInteropType.ObjectArrayProxy;
            }

            // Covers more kinds than IsSupportedJavaType accepts: Enum, Nullable_T, DateTime,
            // Decimal, IntPtr and UIntPtr map to values here, yet
            // DetermineJavaFullTypeNameOfNonArrayType throws NotImplementedException for them.
            var javaTypeArgumentType = typeSymbol.SpecialType switch
            {
                SpecialType.System_Boolean => JavaInteropType.Bool,
                SpecialType.System_Char => JavaInteropType.Char,
                // must be sbyte
                SpecialType.System_SByte => JavaInteropType.SignedByte,
                // must be short
                SpecialType.System_Int16 => JavaInteropType.Short,
                // must be int
                SpecialType.System_Int32 => JavaInteropType.Int,
                // must be long
                SpecialType.System_Int64 => JavaInteropType.Long,
                SpecialType.System_Single => JavaInteropType.Float,
                SpecialType.System_Double => JavaInteropType.Double,
                SpecialType.System_String => JavaInteropType.SystemString,
                SpecialType.System_Object => throw new NotSupportedException(
                    $"Type {typeSymbol.ToDisplayString()} is not supported by Java Interop."),
                SpecialType.System_Void => JavaInteropType.Void,

                SpecialType.None => typeSymbol.TypeKind switch
                {
                    TypeKind.Class => JavaInteropType.Class,
                    TypeKind.Interface => JavaInteropType.Interface,
                    TypeKind.Enum => JavaInteropType.Enum,
                    _ => throw new NotSupportedException(
                        $"Type {typeSymbol.ToDisplayString()} is not supported by Java Interop.")
                },

                SpecialType.System_Delegate => throw new NotImplementedException("Not supporting delegates."),
                SpecialType.System_MulticastDelegate => throw new NotImplementedException("Not supporting delegates."),
                SpecialType.System_ValueType => throw new NotImplementedException("Not supporting structs."),
                SpecialType.System_Enum => JavaInteropType.Enum,
                SpecialType.System_Nullable_T => JavaInteropType.Nullable_T,
                SpecialType.System_DateTime => JavaInteropType.Datetime,
                SpecialType.System_Decimal => JavaInteropType.Decimal,
                SpecialType.System_IntPtr => JavaInteropType.IntPtr,
                SpecialType.System_UIntPtr => JavaInteropType.UIntPtr,
                SpecialType.System_Collections_IEnumerable => throw new NotImplementedException(),
                SpecialType.System_Collections_Generic_IEnumerable_T => throw new NotImplementedException(),
                SpecialType.System_Collections_Generic_IList_T => throw new NotImplementedException(),
                SpecialType.System_Collections_Generic_ICollection_T => throw new NotImplementedException(),
                SpecialType.System_Collections_Generic_IEnumerator_T => throw new NotImplementedException(),
                SpecialType.System_Collections_Generic_IReadOnlyList_T => throw new NotImplementedException(),
                SpecialType.System_Collections_Generic_IReadOnlyCollection_T => throw new NotImplementedException(),
                SpecialType.System_Runtime_CompilerServices_RuntimeFeature => throw new NotImplementedException(),
                SpecialType.System_Runtime_CompilerServices_PreserveBaseOverridesAttribute => throw new
                    NotImplementedException(),
                SpecialType.System_IDisposable => throw new NotImplementedException(),
                SpecialType.System_Byte => throw new NotSupportedException(
                    $"Type {typeSymbol.ToDisplayString()} is not supported by Java Interop."),
                SpecialType.System_UInt16 => throw new NotSupportedException(
                    $"Type {typeSymbol.ToDisplayString()} is not supported by Java Interop."),
                SpecialType.System_UInt32 => throw new NotSupportedException(
                    $"Type {typeSymbol.ToDisplayString()} is not supported by Java Interop."),
                SpecialType.System_UInt64 => throw new NotSupportedException(
                    $"Type {typeSymbol.ToDisplayString()} is not supported by Java Interop."),
                _ => throw new NotImplementedException()
            };

            return javaTypeArgumentType;
        }

        /// <summary>
        /// Gives Java keywords for primitives and java.lang names for object and string proxies;
        /// StringProxy and SystemString both yield "java.lang.String". Classes and interfaces read
        /// the name from their proxy attribute. Array kinds throw because their name needs the
        /// element walk done in ResolveObjectArrayMetadata.
        /// </summary>
        internal static string DetermineJavaFullTypeNameOfNonArrayType(JavaInteropType javaInteropType,
            ITypeSymbol typeSymbol) =>
            javaInteropType switch
            {
                JavaInteropType.Class => ResolveClassProxyJavaFullTypeName(typeSymbol),
                JavaInteropType.Interface => ResolveInterfaceProxyJavaFullTypeName(typeSymbol),
                JavaInteropType.Void => "void",
                JavaInteropType.Bool => "boolean",
                JavaInteropType.Char => "char",
                JavaInteropType.SignedByte => "byte",
                JavaInteropType.Short => "short",
                JavaInteropType.Int => "int",
                JavaInteropType.Long => "long",
                JavaInteropType.Float => "float",
                JavaInteropType.Double => "double",
                JavaInteropType.ObjectProxy => "java.lang.Object",
                JavaInteropType.StringProxy => "java.lang.String",
                JavaInteropType.SystemString => "java.lang.String",
                JavaInteropType.PrimitiveTypeArrayProxy => throw new InvalidOperationException("Cannon non-recursively determine type of an array"),
                JavaInteropType.ObjectArrayProxy => throw new InvalidOperationException("Cannon non-recursively determine type of an array"),
                _ => throw new NotImplementedException($"Type {typeSymbol.ToDisplayString()} is not supported."),
            };

        /// <summary>
        /// Array proxy classes with exactly one type argument are judged by that argument, so
        /// nested arrays recurse down to their innermost element. Any other class, including an
        /// array proxy subclass with no type argument, must carry the class proxy attribute.
        /// </summary>
        private static (bool IsSupported, UnsupportedTypeReason? Reason) IsSupportedClassType(
            this ITypeSymbol typeSymbol)
        {
            if (typeSymbol.IsPrimitiveArrayProxyType() || typeSymbol.IsObjectArrayProxy())
            {
                // it is possible that the user manually derived from these classes and didn't provide type argument
                if (typeSymbol is INamedTypeSymbol namedType && namedType.TypeArguments.Length == 1)
                {
                    // The element's own reason is passed up, so an array of an unannotated class
                    // reports LacksAnnotation.
                    return (namedType.TypeArguments[0].IsSupportedJavaType(out var reason), reason);
                }
            }

            // class should have appropriate attribute
            return typeSymbol.IsAnnotatedByAttribute(Names._javaClassProxyAttributeFullName)
                ? (true, default(UnsupportedTypeReason?))
                : (false, UnsupportedTypeReason.LacksAnnotation);
        }

        /// <summary>
        /// The attribute's JavaFullTypeName may be null, in which case ResolveJavaFullTypeName
        /// derives the name from the C# type.
        /// </summary>
        private static string ResolveClassProxyJavaFullTypeName(ITypeSymbol typeSymbol)
        {
            var attributeArguments = typeSymbol.GetJavaClassProxyAttributeArguments();

            return ResolveJavaFullTypeName(attributeArguments.JavaFullTypeName, typeSymbol);
        }

        /// <summary>
        /// Same as the class case, but it reads the interface proxy attribute's arguments.
        /// </summary>
        private static string ResolveInterfaceProxyJavaFullTypeName(ITypeSymbol typeSymbol)
        {
            var attributeArguments = typeSymbol.GetJavaInterfaceProxyAttributeArguments();
            
            return ResolveJavaFullTypeName(attributeArguments.JavaFullTypeName, typeSymbol);
        }


        /// <summary>
        /// With an attribute name "Java.Util.ArrayList", lastIndexOfDot is 9, so "Java.Util." is
        /// lowercased and the result is "java.util.ArrayList". A name with no dot gives -1, an
        /// empty prefix, and the name unchanged.
        /// </summary>
        internal static string ResolveJavaFullTypeName(string? nameFromAttribute, ITypeSymbol csharpType)
        {
            string result;
            if (nameFromAttribute is null)
            {
                // OriginalDefinition makes a constructed generic display as its definition rather
                // than with its concrete type arguments. The text then passes through
                // CommonNames.TryStripProxy.
                result = CommonNames.TryStripProxy(csharpType.OriginalDefinition.ToDisplayString());
                // Interfaces also pass through TryStripIFromInterfaceName, after the proxy
                // stripping.
                if (csharpType.TypeKind == TypeKind.Interface)
                    result = CommonNames.TryStripIFromInterfaceName(result);
            }
            else
            {
                result = nameFromAttribute;
            }

            var lastIndexOfDot = result.LastIndexOf('.');
            // Only the package part before the last dot is lowercased; the simple type name keeps
            // its casing.
            return result.Substring(0, lastIndexOfDot + 1).ToLowerInvariant() + result.Substring(lastIndexOfDot + 1);
        }

        /// <summary>
        /// containedInDimensions counts the object array levels around this primitive array, and
        /// one is added for the primitive array itself. The element name is null because a
        /// primitive element needs no Java class name.
        /// </summary>
        private static ArrayTypeMetadata ResolvePrimitiveArrayMetadata(ITypeSymbol typeSymbol, int containedInDimensions = 0)
        {
            var (_, javaElementTypeType) = GetArrayElementType(typeSymbol);

            // Reached only if a primitive array proxy's argument maps to a non-primitive kind.
            if (!javaElementTypeType.IsPrimitiveType())
                throw new InvalidOperationException(
                    "Only primitive types should be type parameters of JavaPrimitiveTypeArrayProxy");

            return new ArrayTypeMetadata(NumberDimensions: containedInDimensions + 1,
                ElementType: javaElementTypeType, null);
        }

        /// <summary>
        /// Example: an object array of an object array of a primitive array of int starts at 1,
        /// rises to 2 on the inner object array, then hands 2 to ResolvePrimitiveArrayMetadata,
        /// giving 3 dimensions with element Int.
        /// </summary>
        private static ArrayTypeMetadata ResolveObjectArrayMetadata(ITypeSymbol typeSymbol)
        {
            var (elementTypeSymbol, elementTypeType) = GetArrayElementType(typeSymbol);

            var dimensionsOfArray = 1;

            // Each nested object array proxy adds one dimension and steps into its single type
            // argument.
            while (elementTypeType == JavaInteropType.ObjectArrayProxy)
            {
                dimensionsOfArray++;
                (elementTypeSymbol, elementTypeType) = GetArrayElementType(elementTypeSymbol);
            }

            // A primitive array innermost level is finished by ResolvePrimitiveArrayMetadata so
            // its dimension is counted too.
            if (elementTypeType == JavaInteropType.PrimitiveTypeArrayProxy)
            {
                return ResolvePrimitiveArrayMetadata(elementTypeSymbol, dimensionsOfArray);
            }

            // Here the element is a non-array kind, so the non-array name lookup cannot hit its
            // array branches.
            var elementJavaFullTypeName = DetermineJavaFullTypeNameOfNonArrayType(elementTypeType, elementTypeSymbol);

            return new ArrayTypeMetadata(dimensionsOfArray, elementTypeType, elementJavaFullTypeName);
        }


        /// <summary>
        /// Returns the single type argument of an array proxy together with its JavaInteropType.
        /// Classifying the element can throw for unsupported element types.
        /// </summary>
        private static (ITypeSymbol TypeSymbol, JavaInteropType javaInteropType) GetArrayElementType(
            ITypeSymbol arrayTypeSymbol)
        {
            // A symbol with no type argument or with several is rejected here, including an array
            // proxy subclass that IsSupportedClassType would judge by its attribute instead.
            if (!(arrayTypeSymbol is INamedTypeSymbol namedType) || namedType.TypeArguments.Length != 1)
                throw new InvalidOperationException(
                    "ArrayProxy type should have one generic argument and no other type symbol should ever reach this method");

            var arrayElementTypeSymbol = namedType.TypeArguments[0];
            var arrayElementTypeType = ToJavaInteropType(arrayElementTypeSymbol);
            return (arrayElementTypeSymbol, arrayElementTypeType);
        }
    }
}
