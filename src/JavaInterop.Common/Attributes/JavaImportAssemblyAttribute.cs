/*
 * Assembly-level marker, allowed once, holding a JniPanamaUsageOption that is Jni when the
 * constructor gets no argument.
 */
namespace JavaInterop.Common.Attributes;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
public class JavaImportAssemblyAttribute : Attribute
{
    public JniPanamaUsageOption JniPanamaUsage { get; }
    
    public JavaImportAssemblyAttribute(JniPanamaUsageOption jniPanamaUsage = JniPanamaUsageOption.Jni)
    {
        JniPanamaUsage = jniPanamaUsage;
    }
}
