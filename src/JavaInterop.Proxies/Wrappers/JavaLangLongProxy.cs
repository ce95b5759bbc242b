/*
 * Wraps a Java java.lang.Long object so C# code can read its long value through JNI. The static
 * constructor builds the JavaType for java/lang/Long, and the two Lazy method IDs are looked up
 * from it on first use. Value calls longValue() once and caches the result. ValueOf asks Java's
 * static valueOf for a boxed Long and fills that cache with the argument, so its Value needs no
 * JNI call. Instances come from the private constructor, either through CreateProxyInstance for a
 * raw local reference or through CreateProxyInstanceForInterface for an existing JavaObject.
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
	[JavaClassProxy("java.lang.Long", JavaImportMode.NonStaticOnly)]
    public sealed class JavaLangLongProxy : JavaLangObjectProxy,
                                                    IJavaProxy<JavaLangLongProxy>,
                                                    IJavaType
    {

        /// <summary>
        /// Cache for Value; it stays null until the first read or until ValueOf fills it.
        /// </summary>
        private long? _value;
        private static readonly JavaType _javaType;
        private readonly JavaObject _instance;

        /// <summary>
        /// The lambdas run on the first .Value, after the static constructor has set _javaType.
        /// "()J" is the JNI descriptor for no arguments returning long; "(J)Ljava/lang/Long;" takes
        /// a long and returns a Long.
        /// </summary>
        private static readonly Lazy<JniMethod> jnilongValue = new(static () => _javaType.GetMethodID("longValue", "()J"));
        private static readonly Lazy<JniStaticMethod> jnivalueOf_J = new(static () => _javaType.GetStaticMethodID("valueOf", "(J)Ljava/lang/Long;"));

        public long Value
        {
            get
            {
                if (!_value.HasValue)
                {
                    _value = LongValue();
                }
                return _value.Value;
            }
        }

        [JavaImport()]
        private long LongValue()
        {
            // An empty span passes no arguments, matching the ()J signature.
            return Instance.CallLongMethod(jnilongValue.Value, new Span<JniValue>());
        }

        [JavaImport("valueOf")]
        private static JavaLangLongProxy ValueOfProxy(long i)
        {
            var arguments = new JniValue[]
            {
                new(i),
            };
            return _javaType.CallStaticObjectMethod<JavaLangLongProxy>(jnivalueOf_J.Value, arguments);
        }

        public static JavaLangLongProxy ValueOf(long i)
        {
            var instance = ValueOfProxy(i);
            // A Java Long is immutable, so the argument is the object's value and the cache can be
            // filled without calling longValue.
            instance._value = i;
            return instance;

        }


        static JavaLangLongProxy()
        {
            _javaType = new JavaType("java/lang/Long");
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
        private JavaLangLongProxy(JniInternalMarker marker,
                                  JavaObject javaObject)
                                : base(JniEmptyCtorMarker.Instance)
        {
            _instance = javaObject;
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        static JavaLangLongProxy IJavaProxy<JavaLangLongProxy>.CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
        {
            var unsafeObject = JavaLangObjectProxy.UnsafeCreateInstance(marker, javaObjectPtr);
            return new JavaLangLongProxy(marker, unsafeObject);
        }

        

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static JavaLangLongProxy CreateProxyInstanceForInterface(JniInternalMarker marker,
                                                                        JavaObject javaObject)
        {
            return new JavaLangLongProxy(marker, javaObject);
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        static JavaType IJavaProxy<JavaLangLongProxy>.GetJavaType(JniInternalMarker marker)
        {
            return _javaType;
        }

    }
}
