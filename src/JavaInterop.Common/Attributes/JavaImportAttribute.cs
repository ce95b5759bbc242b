/*
 * Marks a method, at most once, with an optional Java method name and an OptOutPanama flag.
 */
namespace JavaInterop.Common.Attributes;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public class JavaImportAttribute : Attribute
{
    public string? JavaMethodName { get; }
    public bool OptOutPanama { get; }
    
    /// <summary>
    /// Defaults give a null name and a false flag.
    /// </summary>
    public JavaImportAttribute(string? javaMethodName = null, bool optOutPanama = false)
    {
        JavaMethodName = javaMethodName;
        OptOutPanama = optOutPanama;
    }
}
