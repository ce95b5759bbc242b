/*
 * Declares the C# side of the Java classes the runtime tests call. It covers a static class with
 * overloads, renamed imports, every primitive, strings, proxies, arrays and an interface result.
 * It also has a class imported in declared mode, instance classes with constructors and a
 * subclass, a sealed class, and an interface with a class that implements it.
 */
using JavaInterop.Common.Attributes;
using JavaInterop.JNI.Java.Proxies;
using JavaInterop.JNI.Java.Proxies.Arrays;

// Proxies of the Java classes in java/javainterop/tests: the generator writes their bodies.
// Java names are derived from the C# ones: namespace JavaInterop.Tests -> package javainterop.tests, "Proxy" and "I" stripped.
namespace JavaInterop.Tests;

[JavaClassProxy]
public static partial class CalculatorProxy
{
    /// <summary>
    /// Two overloads of add that map to one Java name and differ only by signature, "(II)I" and
    /// "(JJ)J".
    /// </summary>
    [JavaImport] public static partial int Add(int a, int b);
    [JavaImport] public static partial long Add(long a, long b);
    [JavaImport] public static partial int AddProxy(int a, int b);
    /// <summary>
    /// Plus is bound to the same Java add(long, long) as the overload above.
    /// </summary>
    [JavaImport("add")] public static partial long Plus(long a, long b);
    [JavaImport] public static partial bool Negate(bool value);
    [JavaImport] public static partial char Next(char value);
    [JavaImport] public static partial sbyte Increment(sbyte value);
    [JavaImport] public static partial short Twice(short value);
    [JavaImport] public static partial float Half(float value);
    [JavaImport] public static partial double Square(double value);
    /// <summary>
    /// Strings are declared nullable, as the generator rejects plain string.
    /// </summary>
    [JavaImport] public static partial string? Concat(string? a, string? b);
    [JavaImport] public static partial JavaLangStringProxy Upper(JavaLangStringProxy text);
    [JavaImport] public static partial JavaLangObjectProxy Same(JavaLangObjectProxy value);
    [JavaImport] public static partial int ValueOf(CounterProxy counter);
    [JavaImport] public static partial CounterProxy CounterOf(int start);
    [JavaImport] public static partial JavaPrimitiveArrayProxy<int> Reverse(JavaPrimitiveArrayProxy<int> values);
    [JavaImport] public static partial JavaObjectArrayProxy<JavaLangStringProxy> Split(string? text);
    [JavaImport] public static partial int Sum(JavaObjectArrayProxy<CounterProxy> counters);
    /// <summary>
    /// The Java method "shape" returns the interface; the result is wrapped by the proxy of its
    /// runtime class when one is registered.
    /// </summary>
    [JavaImport("shape")] public static partial IShape MakeShape(string? kind);
    [JavaImport] public static partial void Fail(string? message);
}

[JavaClassProxy("javainterop.tests.Calculator", JavaImportMode.Declared)]
public static partial class DeclaredCalculatorProxy
{
    /// <summary>
    /// In declared mode this method is imported without a JavaImport attribute. The class names its
    /// Java class explicitly, since DeclaredCalculator would derive another name.
    /// </summary>
    public static partial int Add(int a, int b);
}

[JavaClassProxy]
public partial class CounterProxy
{
    /// <summary>
    /// Constructor imports are static factories; the two overloads get distinct JNI constructor
    /// ids.
    /// </summary>
    [JavaImportCtor] public static partial CounterProxy Create();
    [JavaImportCtor] public static partial CounterProxy Create(int start, string? name);
    [JavaImport] public partial int Increment(int by);
    [JavaImport] public partial int Get();
    [JavaImport] public partial string? GetName();
}

[JavaClassProxy]
public partial class BigCounterProxy : CounterProxy
{
    /// <summary>
    /// The subclass declares its own constructor; Increment and Get come from CounterProxy.
    /// </summary>
    [JavaImportCtor] public static partial BigCounterProxy Create(int start);
    [JavaImport] public partial long Doubled();
}

[JavaClassProxy]
public sealed partial class LabelProxy
{
    [JavaImportCtor] public static partial LabelProxy Create(string? text);
    [JavaImport] public partial string? Text();
}

[JavaInterfaceProxy]
public partial interface IShape
{
    [JavaImport] double Area();
    [JavaImport] string? Name();
}

[JavaClassProxy]
public partial class SquareProxy : IShape
{
    [JavaImport] public partial double Area();
    [JavaImport] public partial string? Name();
}
