/*
 * Tests the source generator end to end. Each test compiles a snippet together with the generator
 * and checks the generator's diagnostics, the errors of the resulting compilation and fragments of
 * the generated text. Run is the shared harness, and AssertReports narrows it to one expected
 * error id. One test also covers the value equality of the equatable array types.
 */
using System.Collections.Immutable;
using System.Globalization;
using JavaInterop.SourceGenerator.Common.Dtos;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace JavaInterop.SourceGenerator.Tests;

public class GeneratorTests
{
    /// <summary>
    /// References are every trusted platform assembly plus the JavaInterop runtime assemblies
    /// beside the test binary. The generator's own assemblies are excluded, and Distinct drops
    /// paths found in both lists.
    /// </summary>
    private static readonly MetadataReference[] _references =
        ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")!).Split(Path.PathSeparator)
        // the runtime assemblies: JavaInterop.Common, .JNI, .Proxies and .Panama
        .Concat(Directory.GetFiles(AppContext.BaseDirectory, "JavaInterop.*.dll"))
        .Where(path => !Path.GetFileName(path).StartsWith("JavaInterop.SourceGenerator"))
        .Distinct()
        .Select(path => (MetadataReference)MetadataReference.CreateFromFile(path))
        .ToArray();

    /// <summary>
    /// Prepended to every source so snippets can use the attributes and proxy types unqualified.
    /// </summary>
    private const string _usings = "using JavaInterop.Common.Attributes;\nusing JavaInterop.JNI.Java.Proxies;\nusing JavaInterop.JNI.Java.Proxies.Arrays;\n";

    /// <summary>Runs the generator on the source; gives back its diagnostics, the errors of the compilation it produced and the warnings inside the generated code.</summary>
    private static (ImmutableArray<Diagnostic> GeneratorDiagnostics, Diagnostic[] CompilationErrors, string GeneratedCode) Run(string source, bool allowUnsafe = true)
    {
        // Nullable is enabled because the generator treats string and string? differently.
        // allowUnsafe defaults to true, and turning it off triggers JAVAGEN1074.
        var compilation = CSharpCompilation.Create("Sample",
            new[] { CSharpSyntaxTree.ParseText(_usings + source, new CSharpParseOptions(LanguageVersion.Latest)) },
            _references,
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, allowUnsafe: allowUnsafe, nullableContextOptions: NullableContextOptions.Enable));

        // The parse options are given to the driver too, so generated trees parse with the latest
        // language version.
        CSharpGeneratorDriver.Create(new JavaInteropSourceGenerator())
            .WithUpdatedParseOptions(new CSharpParseOptions(LanguageVersion.Latest))
            .RunGeneratorsAndUpdateCompilation(compilation, out var output, out var diagnostics);

        // Errors count anywhere, but warnings count only outside the sample tree, that is in
        // generated code.
        var errors = output.GetDiagnostics().Where(diagnostic => diagnostic.Severity == DiagnosticSeverity.Error
            || (diagnostic.Severity == DiagnosticSeverity.Warning && diagnostic.Location.SourceTree != compilation.SyntaxTrees[0])).ToArray();
        // Tree 0 is the sample source; every later tree is generator output, joined so tests can
        // search one string.
        var generated = string.Join("\n", output.SyntaxTrees.Skip(1).Select(tree => tree.ToString()));
        return (diagnostics, errors, generated);
    }

    private static void AssertReports(string id, string source, bool allowUnsafe = true)
    {
        var (diagnostics, _, _) = Run(source, allowUnsafe);
        // Only an error with the expected id passes; a warning with that id is not enough.
        Assert.Contains(diagnostics, diagnostic => diagnostic.Id == id && diagnostic.Severity == DiagnosticSeverity.Error);
    }

    [Fact]
    public void ProxiesOfEveryKindGenerateCodeThatCompiles()
    {
        // One snippet covers static and instance class proxies, constructors, inheritance,
        // declared import mode, primitives, strings, arrays, nested arrays, and an interface with
        // its implementation both inside a namespace and in the global namespace.
        var (diagnostics, errors, generated) = Run("""
            namespace Sample {
            [JavaClassProxy("pkg.Calc")]
            public static partial class CalcProxy
            {
                [JavaImport] public static partial int Add(int a, int b);
                [JavaImport("add")] public static partial long AddLong(long a, long b);
                [JavaImport] public static partial void Run(bool flag, char c, sbyte b, short s, float f, double d);
                [JavaImport] public static partial string? Echo(string? value);
                [JavaImport] public static partial JavaLangStringProxy EchoProxy(JavaLangStringProxy value);
                [JavaImport] public static partial JavaLangObjectProxy Identity(JavaLangObjectProxy value);
                [JavaImport] public static partial JavaPrimitiveArrayProxy<int> Ints(JavaPrimitiveArrayProxy<double> values);
                [JavaImport] public static partial JavaObjectArrayProxy<CounterProxy> Counters(JavaObjectArrayProxy<JavaObjectArrayProxy<JavaLangStringProxy>> names);
                [JavaImport] public static partial CounterProxy MakeCounter(int start);
                [JavaImport] public static partial CounterProxy? FindCounter(string? name);
                [JavaImport] public static partial IShape MakeShape(IShape template);
            }
            [JavaClassProxy("pkg.Counter", JavaImportMode.Declared)]
            public partial class CounterProxy
            {
                [JavaImportCtor] public static partial CounterProxy Create();
                [JavaImportCtor] public static partial CounterProxy Create(int start, string? name);
                public partial int Increment(int by);
                public static partial int Total();
            }
            [JavaClassProxy("pkg.BigCounter")]
            public sealed partial class BigCounterProxy : CounterProxy
            {
                [JavaImportCtor] public static partial BigCounterProxy Create(long start);
                [JavaImport] public partial long Big();
            }
            [JavaInterfaceProxy("pkg.Shape")]
            public partial interface IShape
            {
                [JavaImport] double Area();
            }
            [JavaClassProxy("pkg.Square")]
            public partial class SquareProxy : IShape
            {
                [JavaImport] public partial double Area();
            }
            }
            [JavaInterfaceProxy("pkg.Shape")]
            public partial interface IGlobalShape
            {
                [JavaImport] double Area();
            }
            [JavaClassProxy("pkg.Square")]
            public partial class GlobalSquareProxy : IGlobalShape
            {
                [JavaImport] public partial double Area();
            }
            """);

        Assert.Empty(diagnostics);
        Assert.Empty(errors);
        // JavaImport("add") sets the Java name of AddLong, and two longs returning long give
        // "(JJ)J".
        Assert.Contains("GetStaticMethodID(\"add\", \"(JJ)J\")", generated);
        // A nested array of JavaLangStringProxy gives "[[Ljava/lang/String;", and an array of
        // CounterProxy returns "[Lpkg/Counter;".
        Assert.Contains("GetStaticMethodID(\"counters\", \"([[Ljava/lang/String;)[Lpkg/Counter;\")", generated);
        // SquareProxy implements IShape, so IShape's table maps "pkg.Square" to SquareProxy's
        // creator; \s+ accepts any spacing between the entry parts.
        Assert.Matches(@"""pkg\.Square"",\s+new global::JavaInterop\.JNI\.Java\.ProxyCreator\(global::Sample\.SquareProxy\.CreateProxyInstanceForInterface\)", generated);
    }

    [Fact]
    public void PanamaAssemblyCallsFriendlyStaticMethodsThroughStubs()
    {
        // The assembly attribute switches static imports to Panama where their types allow it.
        var (diagnostics, errors, generated) = Run("""
            [assembly: JavaImportAssembly(JniPanamaUsageOption.Panama)]
            namespace Sample;
            [JavaClassProxy("pkg.Native")]
            public static partial class NativeProxy
            {
                [JavaImport] public static partial int Add(int a, int b);
                [JavaImport] public static partial string? Greet(string? who);
                [JavaImport(optOutPanama: true)] public static partial int Jni(int a);
                [JavaImport] public static partial bool Flag(bool value);
            }
            """);

        Assert.Empty(diagnostics);
        Assert.Empty(errors);
        // Add(int, int) returning int qualifies, so its stub is built from the Java class, the
        // name and "(II)I".
        Assert.Contains("BuildPanamaStub(\"pkg.Native\", \"add\", \"(II)I\")", generated);
        Assert.Contains("delegate* unmanaged<int, int, int>", generated);
        Assert.Contains("delegate* unmanaged<global::JavaInterop.Panama.PanamaString, global::JavaInterop.Panama.PanamaString>", generated);
        // Opted out with optOutPanama, Jni stays on JNI; its id field joins "jni", the Java name
        // "jni" and "_I".
        Assert.Contains("_javaType.CallStaticIntMethod(jnijni_I.Value, args)", generated);
        // bool is not a Panama type, so Flag falls back to JNI even in a Panama assembly.
        Assert.Contains("_javaType.CallStaticBooleanMethod(jniflag_Z.Value, args)", generated);
    }

    [Fact]
    public void JavaPackageIsLowerCasedWhateverTheCulture()
    {
        // CurrentCulture belongs to the thread, so it is saved and restored in finally for the
        // tests that run after this one.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
        try
        {
            // Under Turkish rules culture-aware lowercasing turns "I" into a dotless "ı", yet the
            // package must still come out as "io/demo", with Calc taken from CalcProxy.
            var (_, errors, generated) = Run("namespace Io.Demo { [JavaClassProxy] public static partial class CalcProxy { [JavaImport] public static partial int Add(int a, int b); } }");
            Assert.Empty(errors);
            Assert.Contains("\"io/demo/Calc\"", generated);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void EmptyAndMissingArraysAreEqualAndHashAlike()
    {
        // Default arrays and Empty must compare equal and give the same hash code.
        Assert.Equal(default(EquatableArray<string>), EquatableArray<string>.Empty);
        Assert.Equal(default(EquatableArray<string>).GetHashCode(), EquatableArray<string>.Empty.GetHashCode());
        Assert.Equal(default(EquatableArrayOfValueTypes<int>), EquatableArrayOfValueTypes<int>.Empty);
        Assert.Equal(default(EquatableArrayOfValueTypes<int>).GetHashCode(), EquatableArrayOfValueTypes<int>.Empty.GetHashCode());
    }

    /// <summary>
    /// Each snippet misuses an attribute: not partial, a body, a generic method, a constructor
    /// import on an interface, an import outside a proxy, a proxy class that is not partial, and an
    /// abstract proxy class.
    /// </summary>
    [Theory]
    [InlineData("[JavaClassProxy] public static partial class P { [JavaImport] public static int NotPartial(); }")]
    [InlineData("[JavaClassProxy] public static partial class P { [JavaImport] public static partial int WithBody() { return 1; } }")]
    [InlineData("[JavaClassProxy] public static partial class P { [JavaImport] public static partial int Generic<T>(); }")]
    [InlineData("[JavaInterfaceProxy] public partial interface IP { [JavaImportCtor] IP Create(); }")]
    [InlineData("public static partial class P { [JavaImport] public static partial int NotInProxy(); }")]
    [InlineData("[JavaClassProxy] public static class P { [JavaImport] public static partial int A(); }")]
    [InlineData("[JavaClassProxy] public abstract partial class P { [JavaImport] public partial int A(); }")]
    public void JAVAGEN1070_InvalidAttributeUsage(string source) => AssertReports("JAVAGEN1070", source);

    [Fact]
    public void JAVAGEN1073_RefReturn()
        => AssertReports("JAVAGEN1073", "[JavaClassProxy] public static partial class P { [JavaImport] public static partial ref int A(); }");

    [Fact]
    public void JAVAGEN1074_UnsafeBlocksNotAllowed()
        => AssertReports("JAVAGEN1074", "[JavaClassProxy] public static partial class P { [JavaImport] public static partial int A(); }", allowUnsafe: false);

    /// <summary>
    /// The message text is checked too, so the string case must name the nullable requirement.
    /// </summary>
    [Theory]
    [InlineData("[JavaImport] public static partial int A(decimal value);", "Type \"decimal\" is not supported")]
    [InlineData("[JavaImport] public static partial string A();", "Type \"string\" is not supported. Strings must be nullable.")]
    public void JAVAGEN1075_UnsupportedType(string method, string message)
    {
        var (diagnostics, _, _) = Run($"[JavaClassProxy] public static partial class P {{ {method} }}");
        Assert.Contains(diagnostics, diagnostic => diagnostic.Id == "JAVAGEN1075" && diagnostic.GetMessage() == message);
    }

    /// <summary>
    /// A class proxy here derives from a plain class rather than another proxy.
    /// </summary>
    [Fact]
    public void JAVAGEN1076_BaseTypeIsNotAProxy()
        => AssertReports("JAVAGEN1076", "public class Plain { } [JavaClassProxy] public partial class P : Plain { [JavaImport] public partial int A(); }");

    /// <summary>
    /// extern and an "in" parameter are both rejected under the same id.
    /// </summary>
    [Theory]
    [InlineData("[JavaImport] public static extern partial int A();")]
    [InlineData("[JavaImport] public static partial int A(in int value);")]
    public void JAVAGEN1077_ForbiddenKeyword(string method)
        => AssertReports("JAVAGEN1077", $"[JavaClassProxy] public static partial class P {{ {method} }}");

    /// <summary>
    /// A return type that is neither supported nor marked as a proxy is reported.
    /// </summary>
    [Fact]
    public void JAVAGEN1078_TypeLacksProxyAttribute()
        => AssertReports("JAVAGEN1078", "public class Plain { } [JavaClassProxy] public static partial class P { [JavaImport] public static partial Plain A(); }");
}
