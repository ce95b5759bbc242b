/*
 * Declares a static proxy for the Java class panamatests.NativeMath and sets the assembly-wide
 * import option to Panama; one method opts out so the Java method stackKind can also be called
 * through JNI.
 */
using JavaInterop.Common.Attributes;

[assembly: JavaImportAssembly(JniPanamaUsageOption.Panama)]

namespace JavaInterop.Panama.Proxies;

[JavaClassProxy("panamatests.NativeMath")]
public static partial class NativeMathProxy
{
    [JavaImport] public static partial int Add(int a, int b);
    [JavaImport] public static partial long Multiply(long a, long b);
    [JavaImport] public static partial double Hypot(double a, double b);
    [JavaImport] public static partial string? Greet(string? who);
    [JavaImport] public static partial string? Nothing();
    [JavaImport] public static partial int Length(string? text);
    [JavaImport] public static partial string? StackKind();
    /// <summary>
    /// Names stackKind explicitly because the C# name differs, and sets optOutPanama so this import
    /// is not bound to the assembly's Panama option, unlike StackKind.
    /// </summary>
    [JavaImport("stackKind", optOutPanama: true)] public static partial string? StackKindThroughJni();
}
