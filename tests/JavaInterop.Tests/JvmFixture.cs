using JavaInterop.JNI.InvocationAPI;

namespace JavaInterop.Tests;

/// <summary>One JVM for the whole test process (JNI allows one per process), with Panama enabled for the Panama tests.</summary>
public sealed class JvmFixture
{
    public JvmFixture()
    {
        // JavaVersion is null until a JVM exists. Only one Create is allowed per process; a second
        // throws, as SecondCreateFails shows.
        if (JavaVM.JavaVersion is null)
        {
            JavaVM.Create(enablePanama: true, createVerbose: false);
        }
    }
}

[CollectionDefinition(Name)]
public sealed class JvmCollection : ICollectionFixture<JvmFixture>
{
    public const string Name = "JVM";
}
