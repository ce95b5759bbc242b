/*
 * Wraps a Java java.lang.Short object and exposes its short value to C# through JNI. The JavaType
 * for java/lang/Short is created in the static constructor, and the shortValue and valueOf method
 * IDs are resolved lazily from it when first needed. Reading Value calls shortValue() the first
 * time and reuses the cached result afterwards. ValueOf boxes a short on the Java side and stores
 * the argument in the cache straight away. The private constructor is reached through
 * CreateProxyInstance for a local reference or through CreateProxyInstanceForInterface for a
 * JavaObject.
 */
using System.ComponentModel;

using JavaInterop.Common;
using JavaInterop.Common.Attributes;
using JavaInterop.JNI;
using JavaInterop.JNI.Java;
using JavaInterop.JNI.Java.Proxies;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.Java.JavaTypes;

namespace JavaInterop.Proxies.Wrappers
{
	[JavaClassProxy("java.lang.Short", JavaImportMode.NonStaticOnly)]
    public sealed class JavaLangShortProxy : JavaLangObjectProxy,
                                                    IJavaProxy<JavaLangShortProxy>,
                                                    IJavaType
    {

        /// <summary>
        /// Holds the unboxed value; it stays null until Value is first read or until ValueOf sets
        /// it.
        /// </summary>
        private short? _value;
        private static readonly JavaType _javaType;
        private readonly JavaObject _instance;

        /// <summary>
        /// Each lambda runs on the first .Value access, when the static constructor has already
        /// assigned _javaType. "()S" means no arguments returning short; "(S)Ljava/lang/Short;"
        /// takes a short and returns a Short.
        /// </summary>
        private static readonly Lazy<JniMethod> jnishortValue = new(static () => _javaType.GetMethodID("shortValue", "()S"));
        private static readonly Lazy<JniStaticMethod> jnivalueOf_S = new(static () => _javaType.GetStaticMethodID("valueOf", "(S)Ljava/lang/Short;"));

        public short Value
        {
            get
            {
                if (!_value.HasValue)
                {
                    _value = ShortValue();
                }
                return _value.Value;
            }
        }

        [JavaImport()]
        private short ShortValue()
        {
            // No JNI arguments are passed, so the span is empty.
            return Instance.CallShortMethod(jnishortValue.Value, new Span<JniValue>());
        }

        [JavaImport("valueOf")]
        private static JavaLangShortProxy ValueOfProxy(short i)
        {
            var arguments = new JniValue[]
            {
                new(i),
            };
            return _javaType.CallStaticObjectMethod<JavaLangShortProxy>(jnivalueOf_S.Value, arguments);
        }

        public static JavaLangShortProxy ValueOf(short i)
        {
            var instance = ValueOfProxy(i);
            // A Java Short never changes its value, so the cache can take the argument directly
            // without a later shortValue call.
            instance._value = i;
            return instance;

        }


        static JavaLangShortProxy()
        {
            _javaType = new JavaType("java/lang/Short");
        }

        public static string JavaTypeName
        {
            get
            {
                return _javaType.TypeName;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JavaObject Instance
        {
            get => (_instance is null) ? throw new NullReferenceException("Cannot use this instance before its instance was initialized.") : _instance;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private JavaLangShortProxy(JniInternalMarker marker,
                                  JavaObject javaObject)
                                : base(JniEmptyCtorMarker.Instance)
        {
            _instance = javaObject;
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        static JavaLangShortProxy IJavaProxy<JavaLangShortProxy>.CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
        {
            var unsafeObject = JavaLangObjectProxy.UnsafeCreateInstance(marker, javaObjectPtr);
            return new JavaLangShortProxy(marker, unsafeObject);
        }

        

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static JavaLangShortProxy CreateProxyInstanceForInterface(JniInternalMarker marker,
                                                                        JavaObject javaObject)
        {
            return new JavaLangShortProxy(marker, javaObject);
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        static JavaType IJavaProxy<JavaLangShortProxy>.GetJavaType(JniInternalMarker marker)
        {
            return _javaType;
        }

    }
}
