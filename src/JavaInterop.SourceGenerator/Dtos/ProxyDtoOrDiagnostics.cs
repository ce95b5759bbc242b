/*
 * Holds either a proxy type DTO with its diagnostics, or diagnostics alone with a null DTO. The
 * private constructor leaves the static factories as the only way to build one, and Empty gives a
 * null DTO with no diagnostics.
 */
using System;
using System.Collections.Generic;
using JavaInterop.SourceGenerator.Common.Dtos;
using Microsoft.CodeAnalysis;

namespace JavaInterop.SourceGenerator.Dtos
{
    internal struct ProxyDtoOrDiagnostics
    {
        public readonly JavaProxyTypeDto ProxyClassDto;
        public readonly Diagnostic[] Diagnostics;

        private ProxyDtoOrDiagnostics(JavaProxyTypeDto proxyClassDto, Diagnostic[] diagnostics)
        {
            ProxyClassDto = proxyClassDto;
            Diagnostics = diagnostics;
        }

        internal static ProxyDtoOrDiagnostics Empty()
            => new(null, Array.Empty<Diagnostic>());

        internal static ProxyDtoOrDiagnostics FromDiagnostics(params Diagnostic[] diagnostics)
            => new(null, diagnostics);

        internal static ProxyDtoOrDiagnostics FromProxyAndDiagnostics(bool proxyTypeIsValid, JavaProxyTypeDto proxyClassDto, List<Diagnostic> diagnostics)
        {
            // An invalid proxy drops the DTO but keeps its diagnostics, so false plus two warnings
            // gives a null DTO and two diagnostics.
            return proxyTypeIsValid
                ? new ProxyDtoOrDiagnostics(proxyClassDto, diagnostics.ToArray())
                : FromDiagnostics(diagnostics.ToArray());
        }
    }
}
