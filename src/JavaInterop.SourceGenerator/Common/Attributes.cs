/*
 * Declares the attributes that mark classes, interfaces, methods, constructors and assemblies for
 * Java interop proxying. Each attribute stores its settings in get-only properties that are set
 * only through its constructor. Every constructor argument is optional, so applying an attribute
 * bare gives null names, AnnotatedOnly import mode, Panama not opted out, or Jni usage.
 */
using System;

namespace JavaInterop.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class JavaClassProxyAttribute : Attribute
    {
        public string JavaTypeName { get; }
        public JavaImportMode JavaImportMode { get; }

        /// <summary>
        /// An omitted javaTypeFullName leaves JavaTypeName null. Inherited = false means subclasses
        /// of a marked class do not carry this attribute.
        /// </summary>
        public JavaClassProxyAttribute(string javaTypeFullName = null, JavaImportMode javaImportMode = JavaImportMode.AnnotatedOnly)
        {
            JavaTypeName = javaTypeFullName;
            JavaImportMode = javaImportMode;
        }
    }
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public class JavaInterfaceProxyAttribute : Attribute
    {
        public string JavaTypeName { get; }
        public JavaImportMode JavaImportMode { get; }

        public JavaInterfaceProxyAttribute(string javaTypeFullName = null, JavaImportMode javaImportMode = JavaImportMode.AnnotatedOnly)
        {
            JavaTypeName = javaTypeFullName;
            JavaImportMode = javaImportMode;
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class JavaImportAttribute : Attribute
    {
        public string JavaMethodName { get; }
        public bool OptOutPanama { get; }

        /// <summary>
        /// With no arguments, JavaMethodName is null and OptOutPanama is false.
        /// </summary>
        public JavaImportAttribute(string javaMethodName = null, bool optOutPanama = false)
        {
            JavaMethodName = javaMethodName;
            OptOutPanama = optOutPanama;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class JavaImportAssemblyAttribute : Attribute
    {
        public JniPanamaUsageOption JniPanamaUsage { get; }

        public JavaImportAssemblyAttribute(JniPanamaUsageOption jniPanamaUsage = JniPanamaUsageOption.Jni)
        {
            JniPanamaUsage = jniPanamaUsage;
        }
    }

    /// <summary>
    /// Carries no data, so only its presence on a method matters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class JavaImportCtorAttribute : Attribute
    {
    }
}
