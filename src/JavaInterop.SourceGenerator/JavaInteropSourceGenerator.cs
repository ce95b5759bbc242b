/*
 * Scans C# attribute syntax for Java interop markers, turns each annotated class or interface
 * declaration into a proxy DTO with its diagnostics, and emits one generated C# file per proxied
 * type. Each matching attribute node flows through a cheap name-only predicate and then a semantic
 * transform. The transform yields a ProxyDtoOrDiagnostics, whose diagnostics are reported and
 * whose DTO, if any, is routed by subtype into static-class, instance-class or interface
 * pipelines. Each pipeline groups DTOs by C# full type name and concatenates their methods and
 * ctors, so several declarations of one type produce one file. The instance-class pipeline also
 * emits (interface, implementing class) pairs, which the interface pipeline combines so each
 * generated interface knows which proxies implement it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using JavaInterop.Common.Attributes;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Enums;
using JavaInterop.SourceGenerator.Common.Extensions;
using JavaInterop.SourceGenerator.Diagnostics;
using JavaInterop.SourceGenerator.Dtos;
using JavaInterop.SourceGenerator.Extensions;
using JavaInterop.SourceGenerator.Helpers;
using JavaInterop.SourceGenerator.JNI;
using JavaInterop.SourceGenerator.Panama;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Diagnostics;
using static Microsoft.CodeAnalysis.CSharp.SyntaxFactory;

namespace JavaInterop.SourceGenerator;

/// <summary>
/// Incremental generator; Roslyn calls Initialize once to build the provider graph, and the lambdas
/// in that graph are then re-run only when their inputs change.
/// </summary>
[Generator]
public class JavaInteropSourceGenerator : IIncrementalGenerator
{
    /// <summary>
    /// Wires all pipelines. The static and instance pipelines must be set up before
    /// ProcessInterfaceProxies, because that call consumes the implementations provider returned by
    /// the instance pipeline.
    /// </summary>
    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        // Initial code analisys - the idea is to provide better error reporting for user and in th same time get rid of all inconsistent assumptions 
        var compilationDiags = context.CompilationProvider
              .SelectMany((compilation, ct) => DiagnosticsHelper.ValidateCompilation(compilation));
        context.ReportDiagnostics(compilationDiags);

        // The predicate only looks at syntax names; the transform then uses the semantic model and
        // decides what the attribute really is. The tracking names let incremental-generator tests
        // inspect caching per step.
        var proxyTypesProvider = context.SyntaxProvider
            .CreateSyntaxProvider(CouldBeJavaImportAttribute, GetJavaProxyTypesMetadataOrDiagnostics)
            .WithTrackingName("ScanUserAssembly");

        // Diagnostics are taken from every scan result, including results that also carry a usable
        // DTO.
        var expressionDiags = proxyTypesProvider.SelectMany((proxyWithDiags, ct) => proxyWithDiags.Diagnostics).WithTrackingName("ExtractDiagnostics");
        context.ReportDiagnostics(expressionDiags);

        // Results that carry only diagnostics, or nothing, have a null DTO and are dropped here,
        // so later stages can assume a non-null DTO.
        var validTypeDtoProvider = proxyTypesProvider
              .Where(proxyWithDiags => proxyWithDiags.ProxyClassDto is not null)
              .Select((proxyWithDiags, ct) => proxyWithDiags.ProxyClassDto!)
              .WithTrackingName("SelectTypeDtos");

        ProcessStaticClassProxies(context, validTypeDtoProvider);
        var instanceClassImplementations = ProcessInstanceClassProxies(context, validTypeDtoProvider)
                                            .WithTrackingName("GetInterfaceImplementations");
        ProcessInterfaceProxies(context, validTypeDtoProvider, instanceClassImplementations);
    }
    /// <summary>
    /// Merges every DTO of one static proxy type into one DTO and hands it to
    /// GenerateStaticClassProxy. The resulting (namespace, file name) pairs are registered as
    /// output.
    /// </summary>
    private static void ProcessStaticClassProxies(IncrementalGeneratorInitializationContext context, IncrementalValuesProvider<JavaProxyTypeDto> proxyTypesProvider)
    {
        // Generate Java native interop bindings and write c# files to the output
        var syntaxToBuild = proxyTypesProvider
          .SelectDtoTypeGroupByCsharpType<JavaStaticClassDto>(group =>
          {
              // The first DTO of the group supplies type-level data such as name, modifiers and
              // namespace. The methods are collected from every DTO in the group.
              var classProxy = group.First();

              var methods = group
                                .SelectMany<JavaStaticClassDto, JavaImportMethodDto>(classDto => classDto.JavaImportMethods).ToArray();

              return classProxy.CloneWithMethods(methods!);
          })
          .Select((typeDto, cancelationToken) => GenerateStaticClassProxy(typeDto));
        context.RegisterSyntaxOutputs(syntaxToBuild);
    }
    /// <summary>
    /// Merges instance-class DTOs by C# full type name and registers one generated file per type.
    /// It returns a provider of interface-implementation pairs for the interface pipeline.
    /// </summary>
    private static IncrementalValuesProvider<InterfaceImplementation> ProcessInstanceClassProxies(IncrementalGeneratorInitializationContext context, IncrementalValuesProvider<JavaProxyTypeDto> proxyTypesProvider)
    {
        var instanceClassProxies = proxyTypesProvider.SelectDtosBySubtype<JavaInstanceClassDto>();

        // Each DTO yields one pair per implemented proxy interface. Example: a class NS.Foo
        // implementing proxy interface NS.IBar gives ("NS.IBar", Foo's identifier). Several DTOs
        // of the same class each produce their own pairs, so nothing here removes duplicates.
        var csharpInterfaceImpl = instanceClassProxies
                                .Select((dto, ct) => dto.CsharpFullTypeNamesOfImplementedInterfaces
                                        .Select(csharpInterface => new InterfaceImplementation(csharpInterface, dto.ProxyTypeIdentifier)))
                                .SelectMany((list, ct) => list);

        // Collect gathers all instance DTOs into one array so they can be grouped. Any change to
        // one of them re-runs the grouping for all of them.
        var usedSyntax = instanceClassProxies
          .Collect()
          .SelectMany((dtos, ct) => dtos
                                      .GroupBy(classProxy => classProxy.ProxyTypeIdentifier.CsharpFullTypeName)
                                      .Select(group =>
                                      {
                                          var classProxy = group.First();
                                          var methods = group
                                                          .SelectMany<JavaInstanceClassDto, JavaImportMethodDto>(classDto => classDto.JavaImportMethods).ToArray();
                                          // Ctors are merged the same way as methods: the arrays
                                          // from all DTOs of the group are concatenated in order.
                                          var ctors = group
                                                         .SelectMany<JavaInstanceClassDto, JavaProxyCtorDto>(classDto => classDto.Ctors).ToArray();
                                          return classProxy.CloneWithMethodsAndCtors(methods!, ctors!);
                                      })
          )
          .Select((typeDto, cancelationToken) => GenerateInstanceClassProxy(typeDto));

        context.RegisterSyntaxOutputs(usedSyntax);

        return csharpInterfaceImpl;
    }
    /// <summary>
    /// Builds each interface proxy together with the list of proxy classes implementing it. Both
    /// providers are collected, so any change on either side re-runs this step for all interfaces.
    /// </summary>
    private static void ProcessInterfaceProxies(IncrementalGeneratorInitializationContext context, IncrementalValuesProvider<JavaProxyTypeDto> proxyTypesProvider, IncrementalValuesProvider<InterfaceImplementation> interfaceImplementations)
    {
        var interfaceProxies = proxyTypesProvider.SelectDtosBySubtype<JavaInterfaceDto>().Collect();
        var usedSyntax = interfaceProxies.Combine(interfaceImplementations.Collect())
                                                .Select((tuple, ct) => tuple.Item1
                                                    .GroupBy(classProxy => classProxy.ProxyTypeIdentifier.CsharpFullTypeName)
                                                    .Select(group =>
                                                    {
                                                        var groupRepresentative = group.First();
                                                        var methods = group
                                                                        .SelectMany<JavaInterfaceDto, JavaImportMethodDto>(classDto => classDto.JavaImportMethods).ToArray();
                                                        // Matching uses ordinal string equality between the
                                                        // display string recorded for the implemented
                                                        // interface and the interface's C# full type name.
                                                        // An implementation is found only if both produce
                                                        // the identical string.
                                                        var implementations = tuple.Item2.Where(ifaceImplementation => ifaceImplementation.CsharpInterfaceFullTypeName.Equals(groupRepresentative.ProxyTypeIdentifier.CsharpFullTypeName)).Select(ifaceImplementation => ifaceImplementation.TypeImplementingInterface).ToArray();  // Select all implementation o ethis interface
                                                        return groupRepresentative.CloneWithMethodsAndImplementations(methods!, implementations);
                                                    })
          ).SelectMany((list, ct) => list).Select((typeDto, cancelationToken) => GenerateInterfaceProxy(typeDto));

        context.RegisterSyntaxOutputs(usedSyntax);
    }
    // Partial parsing 
    private static bool CouldBeJavaImportAttribute(SyntaxNode syntaxNode, CancellationToken cancellationToken)
    {
        // Only C# attribute nodes can pass; any other node, or a name that cannot be extracted,
        // returns false.
        if (syntaxNode.Language == LanguageNames.CSharp)
        {
            if (syntaxNode is AttributeSyntax attribute)
            {
                var attName = attribute.Name.ExtractName(); // Name of attribute method annotated by attribute

                if (attName is null)
                {
                    return false;
                }

                // The comparison is by name only and ordinal, against the four full attribute
                // names or the Names constants. An unrelated attribute with the same name also
                // passes, and the semantic checks in GetJavaProxyTypesMetadataOrDiagnostics then
                // discard it.
                var isSameAsAttribute = attName == "JavaImportAttribute" || attName == "JavaClassProxyAttribute" || attName == "JavaImportCtorAttribute" || attName == "JavaInterfaceProxyAttribute";

                if (isSameAsAttribute || attName.Equals(Names._javaImport, System.StringComparison.Ordinal) || attName.Equals(Names._javaClassProxy, System.StringComparison.Ordinal) || attName.Equals(Names._javaImportCtor, System.StringComparison.Ordinal) || attName.Equals(Names._javaInterfaceProxy, System.StringComparison.Ordinal))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Decides, using the semantic model, which interop attribute this node is, and builds the
    /// matching DTO or diagnostics. Empty is returned whenever the node is not something this
    /// generator handles.
    /// </summary>
    private static ProxyDtoOrDiagnostics GetJavaProxyTypesMetadataOrDiagnostics(GeneratorSyntaxContext context, CancellationToken cancellationToken)
    {
        var attributeSyntax = context.Node as AttributeSyntax;
        var attributedNode = attributeSyntax?.GetAttributedNode();

        if (attributeSyntax is null || attributedNode is null)
        {
            return ProxyDtoOrDiagnostics.Empty();
        }

        // The extension call returns AttributeData, and the branches below test it against full
        // names via IsSemanticallySameAttribute.
        var unboundAttribute = attributedNode.GetAttributeDataForAttributeSyntaxNode(context.SemanticModel); // AttributeData sure contains some unbound generic types - so allways compare display name 
        var annotatedSymbol = context.SemanticModel.GetDeclaredSymbol(attributedNode, cancellationToken);
        if (annotatedSymbol is null)
        {
            return ProxyDtoOrDiagnostics.Empty();
        }

        // Class proxy branch: the attribute must sit directly on a class declaration whose symbol
        // is a named type; anything else yields Empty.
        if (unboundAttribute!.IsSemanticallySameAttribute(Names._javaClassProxyAttributeFullName))
        {
            var syntaxNode = attributedNode as ClassDeclarationSyntax;
            var classSymbol = annotatedSymbol as INamedTypeSymbol;
            if (syntaxNode is null || classSymbol is null)
            {
                return ProxyDtoOrDiagnostics.Empty();
            }

            var diags = new List<Diagnostic>();

            var classArgs = classSymbol.GetJavaClassProxyAttributeArguments();
            // Validation diagnostics are collected even when the class is invalid. The validity
            // flag travels with the DTO into FromProxyAndDiagnostics instead of stopping the scan.
            var isValidProxy = DiagnosticsHelper.JavaProxyClassIsValid(syntaxNode, classSymbol, out var classDiags);
            diags.AddRange(classDiags);

            var assemblyArgs = classSymbol.ContainingAssembly.GetJavaImportAssemblyAttributeArguments();
            // OriginalDefinition is checked so that constructed generic interfaces also match
            // their annotated definition. The display string of the interface as implemented is
            // stored.
            var implementedInterfaces = classSymbol.AllInterfaces
                .Where(interfaceSymbol => interfaceSymbol.OriginalDefinition.IsAnnotatedByAttribute(Names._javaInterfaceProxyAttributeFullName))
                .Select(proxyInterfaceSymbol => proxyInterfaceSymbol.ToDisplayString())
                .ToArray();
            // Resolve All Java import methods defined in this Class 
            var classMethods = syntaxNode.DescendantNodes().OfType<MethodDeclarationSyntax>();
            var methodList = new List<JavaImportMethodDto>();
            var ctorsList = new List<JavaProxyCtorDto>();

            foreach (var methodSyntax in classMethods)
            {
                var methodSymbol = context.SemanticModel.GetDeclaredSymbol(methodSyntax);

                if (methodSymbol is not null)
                {
                    // The ctor attribute is checked first, so a method carrying both attributes is
                    // treated only as a ctor creator.
                    if (methodSymbol.IsAnnotatedByAttribute(Names._javaImportCtorAttributeFullName)) // Static ctor for passed java object
                    {
                        var isValidCtorCreator = DiagnosticsHelper.CtorCreateMethodIsValid(methodSyntax, methodSymbol, classSymbol, out var ctorDiags);
                        if (isValidCtorCreator)
                        {
                            var ctorDto = methodSymbol.BuildJavaProxyCtorDto(methodSyntax);
                            ctorsList.Add(ctorDto);
                        }
                        // Diagnostics are kept even when the ctor creator is invalid and no ctor
                        // DTO is added.
                        diags.AddRange(ctorDiags);
                    }
                    else if (classArgs.JavaImportMode == JavaImportMode.Declared || methodSymbol.IsAnnotatedByAttribute(Names._javaImportAttributeFullName)) // Java native method binding
                    {
                        var importAttributeArgs = methodSymbol.GetJavaImportAttributeArguments();
                        var isValidJavaImporter = DiagnosticsHelper.JavaImportMethodIsValid(methodSyntax, methodSymbol, out var javaImporterDiags);
                        if (isValidJavaImporter)
                        {
                            // The assembly-level JNI/Panama option is passed through for class
                            // methods. The last argument is false here and true in the interface
                            // branch.
                            var javaMethodDto = methodSymbol.BuildJavaImportMethodDto(methodSyntax, importAttributeArgs, assemblyArgs.JniPanamaUsageOption, false);
                            methodList.Add(javaMethodDto);
                        }

                        diags.AddRange(javaImporterDiags);
                    }
                }
            }
            
            // Allow user to overrid  used technology with attribute argument only through JavaProxyTypeDto
            var typeDto = DtosFactory.BuildJavaProxyTypeDto(classSymbol, syntaxNode, methodList.ToArray(), ctorsList.ToArray(), classArgs, implementedInterfaces);

            // One result per class attribute. Several declarations of the same class each produce
            // their own result, and those results are merged later by the pipelines.
            return ProxyDtoOrDiagnostics.FromProxyAndDiagnostics(isValidProxy, typeDto, diags);
        }
        else if (unboundAttribute.IsSemanticallySameAttribute(Names._javaInterfaceProxyAttributeFullName))
        {
            // Interface branch: same shape as the class branch, but with no ctors and no
            // interface-implementation list.
            var syntaxNode = attributedNode as InterfaceDeclarationSyntax;
            var classSymbol = annotatedSymbol as INamedTypeSymbol;
            if (syntaxNode is null || classSymbol is null)
            {
                return ProxyDtoOrDiagnostics.Empty();
            }

            var diags = new List<Diagnostic>();

            var interfaceArgs = classSymbol.GetJavaInterfaceProxyAttributeArguments();
            var isValidProxy = DiagnosticsHelper.JavaInterfaceProxyIsValid(syntaxNode, classSymbol, out var interfaceDiags);
            diags.AddRange(interfaceDiags);

            // Resolve All Java import methods defined in this Class 
            var interfaceMethods = syntaxNode.DescendantNodes().OfType<MethodDeclarationSyntax>();
            var methodList = new List<JavaImportMethodDto>();
                        
            foreach (var methodSyntax in interfaceMethods)
            {
                var methodSymbol = context.SemanticModel.GetDeclaredSymbol(methodSyntax);

                if (methodSymbol is not null)
                {
                    // A ctor creator inside an interface aborts the whole interface. Only this
                    // diagnostic is returned, and diagnostics or methods gathered so far are
                    // discarded.
                    if (methodSymbol.IsAnnotatedByAttribute(Names._javaImportCtorAttributeFullName)) // Static ctor for passed java object
                    {
                        var diag = Diagnostic.Create(JavaImportDiagnostics.JavaCtorImportMethodCannotBeInInterface, methodSyntax.Identifier.GetLocation(), methodSyntax.Identifier);
                        return ProxyDtoOrDiagnostics.FromDiagnostics(diag);
                    }
                    else if (interfaceArgs.JavaImportMode == JavaImportMode.Declared || methodSymbol.IsAnnotatedByAttribute(Names._javaImportAttributeFullName)) // Java native method binding
                    {
                        var importAttributeArgs = methodSymbol.GetJavaImportAttributeArguments();
                        var isValidJavaImporter = DiagnosticsHelper.JavaImportMethodIsValid(methodSyntax, methodSymbol, out var javaImporterDiags, inInterface: true);
                        if (isValidJavaImporter)
                        {
                            // Interface methods are always built with JNI, whatever the assembly
                            // option says.
                            var javaMethodDto = methodSymbol.BuildJavaImportMethodDto(methodSyntax, importAttributeArgs, JniPanamaUsageOption.Jni, true);
                            methodList.Add(javaMethodDto);
                        }

                        diags.AddRange(javaImporterDiags);
                    }
                }
            }

            var typeDto = DtosFactory.BuildJavaInterfaceDto(classSymbol, syntaxNode, methodList.ToArray(), javaTypeName: interfaceArgs.JavaFullTypeName);
            return ProxyDtoOrDiagnostics.FromProxyAndDiagnostics(isValidProxy, typeDto, diags);
        }
        else if (unboundAttribute.IsSemanticallySameAttribute(Names._javaImportAttributeFullName) || unboundAttribute.IsSemanticallySameAttribute(Names._javaImportCtorAttributeFullName))
        {
            var syntaxNode = attributedNode as MethodDeclarationSyntax;
            // The method must be declared directly in a class. Methods in structs, records or
            // interfaces fall to Empty here.
            var classSyntax = attributedNode.Parent as ClassDeclarationSyntax;
            if (syntaxNode is null || classSyntax is null)
            {
                return ProxyDtoOrDiagnostics.Empty();
            }
            var classSymbol = context.SemanticModel.GetDeclaredSymbol(classSyntax, cancellationToken);
            // Inside an annotated class or interface the method is already covered by that type's
            // scan, so Empty avoids a duplicate DTO.
            if (classSymbol is null || classSymbol.IsAnnotatedByAttribute(Names._javaClassProxyAttributeFullName) || classSymbol.IsAnnotatedByAttribute(Names._javaInterfaceProxyAttributeFullName))
            {
                return ProxyDtoOrDiagnostics.Empty();
            }

            // The diagnostic is reported at the method name.
            var diag = Diagnostic.Create(JavaImportDiagnostics.AnnotatedMethodInUnannotatedType, syntaxNode.Identifier.GetLocation(), syntaxNode.Identifier);
            return ProxyDtoOrDiagnostics.FromDiagnostics(diag);
        }

        return ProxyDtoOrDiagnostics.Empty();
    }
    /// <summary>
    /// Builds one namespace holding the static proxy class. The static ctor initialises the shared
    /// state, and each imported method becomes its JNI or Panama wrapper.
    /// </summary>
    private static (NamespaceDeclarationSyntax, string fileName) GenerateStaticClassProxy(JavaStaticClassDto typeDto)
    {
        var classBody = new List<MemberDeclarationSyntax>();
        var ctorBody = new List<StatementSyntax>();
        // A class mixing JNI and Panama methods gets both preambles and both ctor bodies, JNI
        // first.
        var panamaSyntax = typeDto.JavaImportMethods.Any(methodDto => methodDto.UsesPanama());
        var jniSyntax = typeDto.JavaImportMethods.Any(methodDto => methodDto.UsesJni());

        if (jniSyntax)
        {            
            classBody.AddRange(JniJavaInteropGenerator.GenerateClassPreamble(typeDto)); // Caching fileds and other preambles
            ctorBody.AddRange(JniJavaInteropGenerator.GenerateBodyOfStaticCtor(typeDto)); // Add shared java class handle initialization 
        }


        if (panamaSyntax)
        {
            classBody.AddRange(PanamaJavaInteropGenerator.GenerateClassPreamble(typeDto));// Caching fileds and other preambles
            ctorBody.AddRange(PanamaJavaInteropGenerator.GenerateBodyOfStaticCtor(typeDto)); // Add shared java class handle initialization 
        }

        // Generate static constructor
        var staticCtor = ConstructorDeclaration(typeDto.CsharpNonQualifiedTypeName)
                            .WithModifiers(TokenList(Token(SyntaxKind.StaticKeyword)))
                            .WithBody(Block(ctorBody));
        var jniMethodDeclarationNames = new HashSet<string>(System.StringComparer.Ordinal); // Names of method within compilation unit to overload oonly when neeeded - if need to overlaod non overloading then crach bc some overloads were not build - they were mapped onto this overload
        var panamaMethodDeclarationNames = new HashSet<string>(System.StringComparer.Ordinal);

        // Generate native calls wrapping methods
        foreach (var methodDto in typeDto.JavaImportMethods)
        {
            switch (methodDto.MethodGenerationMode)
            {
                case MethodGenerationMode.JniOnly:
                    // HashSet.Add returns true only for the first method with a given marshalled
                    // Java name. Example: two overloads marshalled as "foo" give true then false,
                    // so only the first emits the shared field and the second reuses it.
                    var shouldGenerateJniField = jniMethodDeclarationNames.Add(methodDto.MarshalledJavaName);
                    var methodMarshallingSyntax = JniJavaInteropGenerator.GenerateMethod(methodDto, shouldGenerateJniField);
                    classBody.AddRange(methodMarshallingSyntax);
                    break;
                case MethodGenerationMode.PanamaOnly:
                    // Panama keeps its own name set, so a JNI method and a Panama method with the
                    // same marshalled name each get their own field.
                    var shouldGeneratePanamaField = panamaMethodDeclarationNames.Add(methodDto.MarshalledJavaName);
                    var methodSyntax = PanamaJavaInteropGenerator.GenerateMethod(methodDto, shouldGeneratePanamaField);
                    classBody.AddRange(methodSyntax);
                    break;
                case MethodGenerationMode.PanamaAndJni:
                    // This mode throws, which fails generation for the whole type.
                    throw new NotImplementedException($"Panama/JNI runtime dispatch not implemented yet.");
            }
        }

        // Modifiers are copied from the user's declaration. The static ctor is added first,
        // followed by preambles and methods in the order they were built.
        var classSyntax = ClassDeclaration(typeDto.CsharpNonQualifiedTypeName)
                  .WithModifiers(typeDto.Modifiers.GetArray().ToSyntaxTokenList())
                  .AddMembers(staticCtor)
                  .AddMembers(classBody.ToArray());

        // The file name is the C# full type name plus ".g.cs", so merging by that name keeps file
        // names unique per type.
        return (NamespaceDeclaration(ParseName(typeDto.CsharpContainingNamespace)).AddMembers(classSyntax), $"{typeDto.ProxyTypeIdentifier.CsharpFullTypeName}.g.cs");
    }
    /// <summary>
    /// Instance proxies are built entirely by the JNI generator, and the result is wrapped in the
    /// type's namespace.
    /// </summary>
    private static (NamespaceDeclarationSyntax, string fileName) GenerateInstanceClassProxy(JavaInstanceClassDto typeDto) // Instance class allways have instance parts - user can cast the reference to interface 
    {
        // Instance classes are allways bound to Jni since method access cache is used or method is marked as static native 
        var instanceClass = JniJavaInteropGenerator.GenerateInstanceClassProxy(typeDto);

        return (NamespaceDeclaration(ParseName(typeDto.CsharpContainingNamespace)).AddMembers(instanceClass), $"{typeDto.ProxyTypeIdentifier.CsharpFullTypeName}.g.cs");
    }

    /// <summary>
    /// The interface proxy and its generated default implementation class are emitted together in
    /// one namespace and one file named after the interface.
    /// </summary>
    private static (NamespaceDeclarationSyntax, string fileName) GenerateInterfaceProxy(JavaInterfaceDto interfaceDto)
    {
        var interfaceDefinition = JniJavaInteropGenerator.GenerateInterfaceProxy(interfaceDto);
        var defaultImplementationDto = interfaceDto.BuildInterfaceDefaultImplementationClassDto();
        var defaultImplementationClass = JniJavaInteropGenerator.GenerateInterfaceDefaultImplementation(interfaceDto, defaultImplementationDto);

        return (NamespaceDeclaration(ParseName(interfaceDto.CsharpContainingNamespace))
                    .AddMembers(interfaceDefinition)
                    .AddMembers(defaultImplementationClass), $"{interfaceDto.ProxyTypeIdentifier.CsharpFullTypeName}.g.cs");

    }
}
