/*
 * Validates the declarations that the Java import generator is asked to proxy and reports each
 * problem as a Roslyn Diagnostic. Each public check builds a fresh HashSet of diagnostics, runs
 * its own syntax and symbol tests plus the shared ValidateMethodSignature and ValidateKeywords
 * helpers, then copies the set into the out array. The bool result comes from ShouldGenerateProxy
 * and is true only when no collected diagnostic has Error severity. ValidateCompilation is
 * separate: it checks the compilation options and returns its diagnostics without a verdict.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using JavaInterop.SourceGenerator.Extensions;
using System;

namespace JavaInterop.SourceGenerator.Diagnostics
{
    internal static class DiagnosticsHelper
    {
        /// <summary>
        /// Method modifiers that ValidateKeywords rejects; any SyntaxKind added here is reported
        /// through KeywordNotSupportedInJavaImportMethod.
        /// </summary>
        private static readonly SyntaxKind[] _forbiddenMethodModifiers = {
            SyntaxKind.ExternKeyword
        };

        /// <summary>
        /// Parameter modifiers that ValidateKeywords rejects, so a parameter declared as "in int x"
        /// gets the keyword diagnostic.
        /// </summary>
        private static readonly SyntaxKind[] _forbiddenParameterModifiers = {
            SyntaxKind.InKeyword
        };

        /// <summary>
        /// Used for both import and ctor-import methods. Pass inInterface as true to drop the
        /// partial requirement, because the test below waives it inside interfaces. Type parameters
        /// and a body are still rejected there.
        /// </summary>
        internal static bool JavaImportMethodIsValid(MethodDeclarationSyntax methodSyntax, IMethodSymbol methodSymbol, out Diagnostic[] diagnostics, bool inInterface = false)
        {
            var diagnosticsSet = new HashSet<Diagnostic>();
            // A single diagnostic covers all three shape faults, and it is located at the method
            // name.
            if (methodSyntax.TypeParameterList is object
                || methodSyntax.Body is object
                || (!inInterface && !methodSyntax.Modifiers.Any(SyntaxKind.PartialKeyword)))
            {
                // [JavaImport]
                // [JavaCtorImport]
                // must be partial and cannot have a body or type parameters
                diagnosticsSet.Add(Diagnostic.Create(
                    JavaImportDiagnostics.InvalidImportAttributedMethodSignature,
                    methodSyntax.Identifier.GetLocation(),
                    methodSymbol.Name));
            }

            ValidateKeywords(diagnosticsSet, methodSymbol, methodSyntax);
            ValidateMethodSignature(diagnosticsSet, methodSymbol, methodSyntax);
            // Only an explicitly annotated string? passes. In a nullable-disabled context the
            // annotation is None, so a plain string return is also reported.
            if (methodSymbol.ReturnType.SpecialType == SpecialType.System_String
                && methodSymbol.ReturnType.NullableAnnotation != NullableAnnotation.Annotated)
            {
                diagnosticsSet.Add(Diagnostic.Create(
                    JavaImportDiagnostics.NonNullableStringTypeNotSupported,
                    methodSyntax.Identifier.GetLocation(),
                    methodSymbol.ReturnType.ToDisplayString()));
            }

            // A ref or ref readonly return is reported with the literal "ref return" as the first
            // message argument and the method's display string as the second.
            if (methodSymbol.ReturnsByRef || methodSymbol.ReturnsByRefReadonly)
            {
                diagnosticsSet.Add(Diagnostic.Create(
                    JavaImportDiagnostics.ReturnConfigurationNotSupported,
                    methodSyntax.Identifier.GetLocation(),
                    "ref return",
                    methodSymbol.ToDisplayString()));
            }

            diagnostics = diagnosticsSet.ToArray();
            return ShouldGenerateProxy(diagnostics);
        }

        /// <summary>
        /// Checks a method that stands in for a constructor: it must return exactly the defining
        /// type, be a bodiless, non-generic partial method, and be static or sit inside a static
        /// parent.
        /// </summary>
        internal static bool CtorCreateMethodIsValid(MethodDeclarationSyntax methodSyntax, IMethodSymbol methodSymbol, ITypeSymbol definingType, out Diagnostic[] diagnostics)
        {
            var diagnosticsSet = new HashSet<Diagnostic>();
            // Type identity uses SymbolEqualityComparer.Default, so a method returning a base
            // class or interface of definingType fails here.
            if (!SymbolEqualityComparer.Default.Equals(methodSymbol.ReturnType, definingType))
            {
                diagnosticsSet.Add(Diagnostic.Create(JavaImportDiagnostics.InvalidJavaProxyCtorAttributeUsage, methodSyntax.Identifier.GetLocation(), methodSymbol.Name));
            }

            // must be partial and cannot have a body or generics
            // and must be static or declared in a static type
            if (methodSyntax.TypeParameterList is object
                || methodSyntax.Body is object
                || !methodSyntax.Modifiers.Any(SyntaxKind.PartialKeyword)
                || (!methodSyntax.Modifiers.Any(SyntaxKind.StaticKeyword) && !methodSyntax.ParentIsStatic()))
            {
                // Uses the same descriptor, location and argument as the return-type check above.
                // When both fail, the two diagnostics are equal and the set keeps only one of
                // them.
                diagnosticsSet.Add(Diagnostic.Create(JavaImportDiagnostics.InvalidJavaProxyCtorAttributeUsage, methodSyntax.Identifier.GetLocation(), methodSymbol.Name));
            }

            ValidateMethodSignature(diagnosticsSet, methodSymbol, methodSyntax);
            diagnostics = diagnosticsSet.ToArray();
            return ShouldGenerateProxy(diagnostics);
        }

        internal static bool JavaProxyClassIsValid(TypeDeclarationSyntax typeSyntax, ITypeSymbol typeSymbol, out Diagnostic[] diagnostics)
        {
            var diagnosticsSet = new HashSet<Diagnostic>();
            // A type that is not partial within partial containing types, or that is abstract, is
            // rejected. The message argument is the identifier of the type the extension reports
            // through partialType, and it is null when that out value is null.
            if (!typeSyntax.IsPartialTypeInPartialTypes(out var partialType)
                || typeSyntax.Modifiers.Any(SyntaxKind.AbstractKeyword))
            {
                diagnosticsSet.Add(Diagnostic.Create(JavaImportDiagnostics.InvalidJavaProxyClassAttributeUsage,
                    typeSyntax.Identifier.GetLocation(), partialType?.Identifier));
            }

            // A proxy class may have no base, derive from object, or derive from another type
            // carrying the Java class proxy attribute. Any other base class is reported as invalid
            // inheritance.
            if (typeSymbol.BaseType != null
                && !typeSymbol.BaseType.IsSameType("object")
                && !typeSymbol.BaseType.IsAnnotatedByAttribute(Names._javaClassProxyAttributeFullName))
            {
                diagnosticsSet.Add(Diagnostic.Create(JavaImportDiagnostics.InvalidInheritance,
                    typeSyntax.Identifier.GetLocation(),
                    typeSyntax.Identifier));
            }

            diagnostics = diagnosticsSet.ToArray();
            return ShouldGenerateProxy(diagnostics);
        }

        internal static bool JavaInterfaceProxyIsValid(TypeDeclarationSyntax typeSyntax, ITypeSymbol typeSymbol, out Diagnostic[] diagnostics)
        {
            var diagnosticsSet = new HashSet<Diagnostic>();
            // Interfaces only need the partial-nesting test. The abstract and base-type rules for
            // classes do not apply here.
            if (!typeSyntax.IsPartialTypeInPartialTypes(out var partialType))
            {
                diagnosticsSet.Add(Diagnostic.Create(JavaImportDiagnostics.InvalidJavaProxyClassAttributeUsage,
                    typeSyntax.Identifier.GetLocation(), partialType?.Identifier));
            }

            diagnostics = diagnosticsSet.ToArray();
            return ShouldGenerateProxy(diagnostics);
        }

        /// <summary>
        /// Checks project-wide settings once, independent of any declaration. The diagnostic is
        /// created with a null location, so it is not tied to any source span.
        /// </summary>
        internal static Diagnostic[] ValidateCompilation(Compilation compilation)
        {
            var diagnosticsSet = new HashSet<Diagnostic>();
            // Non-C# compilation options are treated the same as AllowUnsafe being off.
            if (!(compilation.Options is CSharpCompilationOptions csOptions)
                || !csOptions.AllowUnsafe)
            {
                diagnosticsSet.Add(Diagnostic.Create(
                    JavaImportDiagnostics.JavaImportRequiresAllowUnsafeBlocks,
                    null));
            }

            return diagnosticsSet.ToArray();
        }

        /// <summary>
        /// Severity is taken from the descriptor's default. Every descriptor used here defaults to
        /// Error, so in practice any diagnostic at all stops proxy generation.
        /// </summary>
        private static bool ShouldGenerateProxy(Diagnostic[] diagnostics) => !diagnostics.Any(x => x.Severity == DiagnosticSeverity.Error);

        private static void ValidateMethodSignature(HashSet<Diagnostic> diagnosticsSet, IMethodSymbol methodSymbol, MethodDeclarationSyntax methodSyntax)
        {
            // The extension returns two lists when the signature is unsupported. Each unsupported
            // type gets its own TypeNotSupported diagnostic, and each type lacking an annotation
            // gets ParameterOrReturnValueMissingAttribute, all located at the method name.
            if (!methodSymbol.HasSupportedSignature(out var problematicTypes, out var missingAnnotationTypes))
            {
                foreach (var invalidType in problematicTypes)
                {
                    diagnosticsSet.Add(Diagnostic.Create(JavaImportDiagnostics.TypeNotSupported,
                    methodSyntax.Identifier.GetLocation(),
                    invalidType.ToDisplayString()));
                }

                foreach (var missingType in missingAnnotationTypes)
                {
                    diagnosticsSet.Add(Diagnostic.Create(JavaImportDiagnostics.ParameterOrReturnValueMissingAttribute,
                        methodSyntax.Identifier.GetLocation(),
                        missingType.ToDisplayString(), methodSyntax.Identifier));
                }
            }
        }

        /// <summary>
        /// Collects the forbidden modifiers from the method and from all of its parameters, and
        /// reports them together as one diagnostic.
        /// </summary>
        private static void ValidateKeywords(HashSet<Diagnostic> diagnosticsSet, IMethodSymbol methodSymbol, MethodDeclarationSyntax methodSyntax)
        {
            var methodModifiersSet =
                methodSyntax.Modifiers.Select(x => x.Kind())
                .Intersect(_forbiddenMethodModifiers);

            // Flattens the modifier kinds of every parameter before intersecting them. Two "in"
            // parameters therefore yield InKeyword once.
            var parameterModifiersSet =
                methodSyntax.ParameterList.Parameters.Select(parameter => parameter.Modifiers.Select(x => x.Kind()))
                .SelectMany(mods => mods)
                .Distinct()
                .Intersect(_forbiddenParameterModifiers);

            var allModifiersSet =
                methodModifiersSet.Union(parameterModifiersSet).ToList();

            // For example, "extern void M(in int a)" produces the set {ExternKeyword, InKeyword},
            // because Union keeps method modifiers first. The message argument then becomes
            // "ExternKeyword, InKeyword", since SyntaxKind.ToString gives the enum member name.
            if (allModifiersSet.Any())
            {
                var modifiers = string.Join(", ", allModifiersSet.Select(mod => mod.ToString()));
                var diagnostic = Diagnostic.Create(
                    JavaImportDiagnostics.KeywordNotSupportedInJavaImportMethod,
                    methodSyntax.Identifier.GetLocation(),
                    modifiers, methodSymbol.ToDisplayString());

                diagnosticsSet.Add(diagnostic);
            }
        }
    }
}
