/*
 * Works out from a method's generation mode whether JNI or Panama code is needed, and rebuilds
 * class and interface DTOs with new method, constructor or implementation arrays while keeping
 * their other fields. It also turns a stream of mixed proxy-type DTOs in an incremental generator
 * into one merged DTO per C# type. SelectDtoTypeGroupByCsharpType first filters by exact runtime
 * type through SelectDtosBySubtype. It then collects all items, groups them by C# full type name
 * and hands each group to the caller's merger.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using Microsoft.CodeAnalysis;

namespace JavaInterop.SourceGenerator.Helpers;

internal static class DtoHelpers
{
    /// <summary>
    /// PanamaAndJni gives true both here and in UsesJni, so one method can need both kinds of code;
    /// any enum value other than the three listed throws.
    /// </summary>
    internal static bool UsesPanama(this JavaImportMethodDto methodDto)
    {
        return methodDto.MethodGenerationMode switch
        {
            MethodGenerationMode.JniOnly => false,
            MethodGenerationMode.PanamaOnly => true,
            MethodGenerationMode.PanamaAndJni => true,
            _ => throw new NotImplementedException($"Unexpected value of {nameof(MethodGenerationMode)} enum: {methodDto.MethodGenerationMode}")
        };
    }

    internal static bool UsesJni(this JavaImportMethodDto methodDto)
    {
        return methodDto.MethodGenerationMode switch
        {
            MethodGenerationMode.JniOnly => true,
            MethodGenerationMode.PanamaOnly => false,
            MethodGenerationMode.PanamaAndJni => true,
            _ => throw new NotImplementedException($"Unexpected value of {nameof(MethodGenerationMode)} enum: {methodDto.MethodGenerationMode}")
        };
    }

    /// <summary>
    /// Only the method list is replaced; identifier, modifiers and the global-namespace flag are
    /// carried over, and the given array is wrapped in a new EquatableArray.
    /// </summary>
    internal static JavaStaticClassDto CloneWithMethods(this JavaStaticClassDto classProxy, JavaImportMethodDto[] methodDtos)
    {
        return new JavaStaticClassDto(
            classProxy.ProxyTypeIdentifier,
            classProxy.Modifiers,
            classProxy.IsInGlobalNamespace,
            new EquatableArray<JavaImportMethodDto>(methodDtos));
    }


    /// <summary>
    /// Methods and ctors are replaced, while base-class and implemented-interface data come from
    /// the existing DTO.
    /// </summary>
    internal static JavaInstanceClassDto CloneWithMethodsAndCtors(this JavaInstanceClassDto classProxy, JavaImportMethodDto[] methodDtos, JavaProxyCtorDto[] ctors)
    {
        return new JavaInstanceClassDto(
            classProxy.ProxyTypeIdentifier,
            classProxy.Modifiers,
            classProxy.IsInGlobalNamespace,
            new EquatableArray<JavaImportMethodDto>(methodDtos),
            new EquatableArray<JavaProxyCtorDto>(ctors),
            classProxy.InheritsDirectlySystemObject,
            classProxy.CsharpFullTypeNamesOfImplementedInterfaces);

    }

    internal static JavaInterfaceDto CloneWithMethodsAndImplementations(this JavaInterfaceDto interfaceDto, JavaImportMethodDto[] methodDtos, ProxyTypeIdentifier[] implementations)
    {
        return new JavaInterfaceDto(
            interfaceDto.ProxyTypeIdentifier,
            interfaceDto.Modifiers,
            interfaceDto.IsInGlobalNamespace,
            new EquatableArray<JavaImportMethodDto>(methodDtos),
            new EquatableArray<ProxyTypeIdentifier>(implementations));
    }


    /// <summary>
    /// Collect gathers every matching DTO into one batch, so grouping reruns over all of them when
    /// any input changes; two DTOs sharing a CsharpFullTypeName form one group, and groupMerger
    /// returns the single DTO kept for that name.
    /// </summary>
    internal static IncrementalValuesProvider<TDto> SelectDtoTypeGroupByCsharpType<TDto>(this IncrementalValuesProvider<JavaProxyTypeDto> proxyTypesProvider, Func<IGrouping<string, TDto>, TDto> groupMerger) where TDto : JavaProxyTypeDto
    {
        return proxyTypesProvider
           .SelectDtosBySubtype<TDto>()
           .Collect()
           .SelectMany((dtos, ct) =>
                dtos.GroupBy(classProxy => classProxy.ProxyTypeIdentifier.CsharpFullTypeName)
                .Select(group => groupMerger(group)));
    }

    /// <summary>
    /// The filter uses exact type equality rather than an is check, so a DTO whose runtime type
    /// only derives from TDto is dropped, and the cast that follows cannot fail.
    /// </summary>
    internal static IncrementalValuesProvider<TDto> SelectDtosBySubtype<TDto>(this IncrementalValuesProvider<JavaProxyTypeDto> proxyTypesProvider) where TDto : JavaProxyTypeDto
    {
        return proxyTypesProvider
           .Where((dto) => (dto.GetType() == typeof(TDto)))
           .Select((dto, ct) => (TDto)dto);

    }
}
