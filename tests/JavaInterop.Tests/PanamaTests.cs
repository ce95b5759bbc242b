/*
 * Calls NativeMathProxy through Panama, which the shared JVM fixture enables, covering primitives,
 * UTF-8 strings and nulls both ways, and a method kept on JNI.
 */
using JavaInterop.Panama.Proxies;

namespace JavaInterop.Tests;

[Collection(JvmCollection.Name)]
public class PanamaTests
{
    [Fact]
    public void PrimitivesThroughUpcallStubs()
    {
        Assert.Equal(42, NativeMathProxy.Add(40, 2));
        Assert.Equal(9_000_000_000L, NativeMathProxy.Multiply(3_000_000_000L, 3));
        Assert.Equal(5.0, NativeMathProxy.Hypot(3, 4));
    }

    [Fact]
    public void StringsBothWays()
    {
        Assert.Equal("Hello Zoë 日本 ✓", NativeMathProxy.Greet("Zoë 日本"));
        Assert.Equal("nobody", NativeMathProxy.Greet(null));
        Assert.Null(NativeMathProxy.Nothing());
        // € takes three UTF-8 bytes, so the expected 5 counts characters, not the 7 bytes.
        Assert.Equal(5, NativeMathProxy.Length("ab€cd"));
    }

    [Fact]
    public void OptOutPanamaStaysOnJni()
    {
        Assert.Equal("panama", NativeMathProxy.StackKind());
        Assert.Equal("jni", NativeMathProxy.StackKindThroughJni());
    }
}
