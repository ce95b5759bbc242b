/*
 * Exercises generated proxy classes over Java test classes, inside the shared JVM collection so
 * every test reuses one VM. Static calls cover each primitive type, overloads, strings, objects
 * and arrays. Instance proxies cover constructors, inherited methods and objects returned from
 * Java. Interface results are checked for the proxy type they come back as, and a Java exception
 * is followed into C#.
 */
using JavaInterop.Common.Exceptions;
using JavaInterop.JNI.Java.Proxies;
using JavaInterop.JNI.Java.Proxies.Arrays;

namespace JavaInterop.Tests;

[Collection(JvmCollection.Name)]
public class GeneratedProxyTests
{
    [Fact]
    public void StaticProxyPrimitivesAndOverloads()
    {
        Assert.Equal(5, CalculatorProxy.Add(2, 3));
        // The expected long result is not 2 + 3, so this assertion tells the long overload apart
        // from the int one; Plus below expects the same offset.
        Assert.Equal(1_000_000_000_005L, CalculatorProxy.Add(2L, 3L));
        Assert.Equal(7, CalculatorProxy.AddProxy(3, 4));
        Assert.Equal(1_000_000_000_002L, CalculatorProxy.Plus(1, 1));
        Assert.Equal(9, DeclaredCalculatorProxy.Add(4, 5));
        Assert.False(CalculatorProxy.Negate(true));
        Assert.Equal('b', CalculatorProxy.Next('a'));
        // Only a signed byte holds -128, so the Java byte result must come back as sbyte.
        Assert.Equal((sbyte)-128, CalculatorProxy.Increment(127));
        Assert.Equal((short)-2, CalculatorProxy.Twice(-1));
        Assert.Equal(0.75f, CalculatorProxy.Half(1.5f));
        Assert.Equal(2.25, CalculatorProxy.Square(1.5));
    }

    [Fact]
    public void StaticProxyStringsObjectsAndArrays()
    {
        Assert.Equal("ab", CalculatorProxy.Concat("a", "b"));
        // A null C# string goes to Java as null, and the null Java result comes back as null.
        Assert.Null(CalculatorProxy.Concat(null, "b"));
        Assert.Equal("UP", CalculatorProxy.Upper(new JavaLangStringProxy("up")).ToCSharpString());
        var obj = JavaLangObjectProxy.AllocateNewJavaLangObject();
        Assert.True(CalculatorProxy.Same(obj).IsSameJavaObject(obj));
        Assert.Equal(4, CalculatorProxy.ValueOf(CounterProxy.Create(4, "four")));
        Assert.Equal(new[] { 3, 2, 1 }, CalculatorProxy.Reverse(new JavaPrimitiveArrayProxy<int>(new[] { 1, 2, 3 })).GetCopyOfArray());
        var words = CalculatorProxy.Split("one two");
        Assert.Equal(2, words.Lenght);
        Assert.Equal("two", words[1].ToCSharpString());
        Assert.Equal(5, CalculatorProxy.Sum(new JavaObjectArrayProxy<CounterProxy>(new[] { CounterProxy.Create(2, "a"), CounterProxy.Create(3, "b") })));
    }

    [Fact]
    public void InstanceProxiesConstructorsInheritanceAndReturnedObjects()
    {
        var counter = CounterProxy.Create(10, "ten");
        Assert.Equal(12, counter.Increment(2));
        Assert.Equal("ten", counter.GetName());
        var empty = CounterProxy.Create();
        Assert.Equal(0, empty.Get());

        var big = BigCounterProxy.Create(21);
        Assert.Equal(42L, big.Doubled());
        Assert.Equal(22, big.Increment(1));
        Assert.Equal("javainterop.tests.BigCounter", big.GetJavaTypeName());

        Assert.Equal("[sealed]", LabelProxy.Create("sealed").Text());

        var fromJava = CalculatorProxy.CounterOf(7);
        Assert.Equal(8, fromJava.Increment(1));
    }

    [Fact]
    public void InterfaceProxyIsWrappedByTheRuntimeClass()
    {
        var square = CalculatorProxy.MakeShape("square");
        // The call's return type covers every shape, yet the object is a SquareProxy, so the
        // wrapper is picked from the Java object's class at run time.
        Assert.IsType<SquareProxy>(square);
        Assert.Equal(9.0, square.Area());
        Assert.Equal("square", square.Name());

        var circle = CalculatorProxy.MakeShape("circle");
        Assert.IsType<ShapeDefaultProxy>(circle);
        // The area is floating point, so it is compared only to 10 decimal places.
        Assert.Equal(Math.PI, circle.Area(), 10);
        Assert.Equal("circle", circle.Name());
    }

    [Fact]
    public void JavaExceptionInGeneratedCallReachesCSharp()
    {
        var ex = Assert.Throws<JavaInteropException>(() => CalculatorProxy.Fail("no way"));
        Assert.Contains("java.lang.UnsupportedOperationException: no way", ex.Message);
    }
}
