/*
 * Wraps the per-thread JNI function table so the rest of the library can look up classes, methods
 * and fields, call Java code, move strings and arrays across, and manage references.
 * JNINativeInterface_ mirrors the native table slot by slot. Entries the library calls are typed
 * unmanaged function pointers; the rest are nint placeholders that keep later offsets right.
 * Method-call wrappers pin their arguments with fixed, invoke the slot with _JNIEnvNative, then
 * route the result through Checked or ToProxy so CheckException runs after Java returns. Lookups
 * clear the pending Java error before throwing a library exception, and the primitive-array
 * helpers share one generic body per operation by casting nint slots.
 */
using System.Text;
using JavaInterop.JNI.Exceptions;
using JavaInterop.JNI.Java;
using JavaInterop.JNI.Java.Proxies;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.JNIFunctions;

// Native half of JNIEnv: the JNIEnv* of the current thread and its function table
// (JNINativeInterface_ in jni.h, in the same order), wrapped in the calls the rest of the library makes.
public unsafe partial class JNIEnv
{
    /// <summary>
    /// The JNIEnv* of the thread this instance belongs to. JNI accepts it only on that thread, so
    /// an instance must not be used from another thread.
    /// </summary>
    private readonly JNIEnvNative* _JNIEnvNative;
    /// <summary>
    /// The function table is held as a struct value, not a pointer. Every wrapper calls through it
    /// and passes _JNIEnvNative as the first argument, as each JNI function requires.
    /// </summary>
    private readonly JNINativeInterface_ functions;

    /// <summary>
    /// The native JNIEnv is just one pointer to the function table, at offset 0.
    /// </summary>
    internal struct JNIEnvNative
    {
        public JNINativeInterface_* functions;
    }

    /// <summary>
    /// Each field's offset is what selects the native function, so the slots must keep exactly this
    /// order and count. Inserting or removing a line would shift every later entry onto the wrong
    /// function. Slots this library does not call are typed nint so they hold their place without a
    /// signature.
    /// </summary>
    internal struct JNINativeInterface_
    {
        /// <summary>
        /// Four reserved slots come before GetVersion in the native table.
        /// </summary>
        public nint reserved0;
        public nint reserved1;
        public nint reserved2;
        public nint reserved3;
        public nint GetVersion;
        public nint DefineClass;
        /// <summary>
        /// Takes the class name as null-terminated bytes and returns a default reference when the
        /// class is not found.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, byte*, JniClassLocalRef> FindClass;
        public nint FromReflectedMethod;
        public nint FromReflectedField;
        public nint ToReflectedMethod;
        public nint GetSuperclass;
        /// <summary>
        /// JNI booleans come back as one byte; the wrappers treat any nonzero value as true.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, nint, nint, byte> IsAssignableFrom;
        public nint ToReflectedField;
        public nint Throw;
        public nint ThrowNew;
        public delegate* unmanaged<JNIEnvNative*, JniThrowableLocalRef> ExceptionOccurred;
        public delegate* unmanaged<JNIEnvNative*, void> ExceptionDescribe;
        public delegate* unmanaged<JNIEnvNative*, void> ExceptionClear;
        public nint FatalError;
        public nint PushLocalFrame;
        public nint PopLocalFrame;
        public delegate* unmanaged<JNIEnvNative*, nint, nint> NewGlobalRef;
        public delegate* unmanaged<JNIEnvNative*, nint, void> DeleteGlobalRef;
        public delegate* unmanaged<JNIEnvNative*, nint, void> DeleteLocalRef;
        public delegate* unmanaged<JNIEnvNative*, nint, nint, byte> IsSameObject;
        public nint NewLocalRef;
        public nint EnsureLocalCapacity;
        public nint AllocObject;
        public nint NewObject;
        public nint NewObjectV;
        /// <summary>
        /// The A-suffixed entries take arguments as an array of JniValue, one element per parameter
        /// in order. The plain and V variants take C varargs or a va_list and stay as nint.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, JniObjectLocalRef> NewObjectA;
        public delegate* unmanaged<JNIEnvNative*, nint, JniClassLocalRef> GetObjectClass;
        public nint IsInstanceOf;
        public delegate* unmanaged<JNIEnvNative*, nint, byte*, byte*, JniMethod> GetMethodID;
        public nint CallObjectMethod;
        public nint CallObjectMethodV;
        /// <summary>
        /// Object results come back as a local reference that the caller then owns.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, JniLocalRef> CallObjectMethodA;
        public nint CallBooleanMethod;
        public nint CallBooleanMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, byte> CallBooleanMethodA;
        public nint CallByteMethod;
        public nint CallByteMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, sbyte> CallByteMethodA;
        public nint CallCharMethod;
        public nint CallCharMethodV;
        /// <summary>
        /// jchar is an unsigned 16-bit value, hence ushort here.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, ushort> CallCharMethodA;
        public nint CallShortMethod;
        public nint CallShortMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, short> CallShortMethodA;
        public nint CallIntMethod;
        public nint CallIntMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, int> CallIntMethodA;
        public nint CallLongMethod;
        public nint CallLongMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, long> CallLongMethodA;
        public nint CallFloatMethod;
        public nint CallFloatMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, float> CallFloatMethodA;
        public nint CallDoubleMethod;
        public nint CallDoubleMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, double> CallDoubleMethodA;
        public nint CallVoidMethod;
        public nint CallVoidMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniMethod, JniValue*, void> CallVoidMethodA;
        public nint CallNonvirtualObjectMethod;
        public nint CallNonvirtualObjectMethodV;
        public nint CallNonvirtualObjectMethodA;
        public nint CallNonvirtualBooleanMethod;
        public nint CallNonvirtualBooleanMethodV;
        public nint CallNonvirtualBooleanMethodA;
        public nint CallNonvirtualByteMethod;
        public nint CallNonvirtualByteMethodV;
        public nint CallNonvirtualByteMethodA;
        public nint CallNonvirtualCharMethod;
        public nint CallNonvirtualCharMethodV;
        public nint CallNonvirtualCharMethodA;
        public nint CallNonvirtualShortMethod;
        public nint CallNonvirtualShortMethodV;
        public nint CallNonvirtualShortMethodA;
        public nint CallNonvirtualIntMethod;
        public nint CallNonvirtualIntMethodV;
        /// <summary>
        /// The only non-virtual entry given a signature; the other non-virtual slots remain
        /// placeholders.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, nint, nint, JniMethod, JniValue*, int> CallNonvirtualIntMethodA;
        public nint CallNonvirtualLongMethod;
        public nint CallNonvirtualLongMethodV;
        public nint CallNonvirtualLongMethodA;
        public nint CallNonvirtualFloatMethod;
        public nint CallNonvirtualFloatMethodV;
        public nint CallNonvirtualFloatMethodA;
        public nint CallNonvirtualDoubleMethod;
        public nint CallNonvirtualDoubleMethodV;
        public nint CallNonvirtualDoubleMethodA;
        public nint CallNonvirtualVoidMethod;
        public nint CallNonvirtualVoidMethodV;
        public nint CallNonvirtualVoidMethodA;
        public delegate* unmanaged<JNIEnvNative*, nint, byte*, byte*, JniField> GetFieldID;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, JniLocalRef> GetObjectField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, byte> GetBooleanField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, sbyte> GetByteField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, ushort> GetCharField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, short> GetShortField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, int> GetIntField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, long> GetLongField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, float> GetFloatField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, double> GetDoubleField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, nint, void> SetObjectField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, byte, void> SetBooleanField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, sbyte, void> SetByteField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, ushort, void> SetCharField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, short, void> SetShortField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, int, void> SetIntField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, long, void> SetLongField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, float, void> SetFloatField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniField, double, void> SetDoubleField;
        /// <summary>
        /// Static method and field lookups return ID types distinct from the instance ones, so the
        /// two kinds cannot be swapped without a compile error.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, nint, byte*, byte*, JniStaticMethod> GetStaticMethodID;
        public nint CallStaticObjectMethod;
        public nint CallStaticObjectMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, JniLocalRef> CallStaticObjectMethodA;
        public nint CallStaticBooleanMethod;
        public nint CallStaticBooleanMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, byte> CallStaticBooleanMethodA;
        public nint CallStaticByteMethod;
        public nint CallStaticByteMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, sbyte> CallStaticByteMethodA;
        public nint CallStaticCharMethod;
        public nint CallStaticCharMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, ushort> CallStaticCharMethodA;
        public nint CallStaticShortMethod;
        public nint CallStaticShortMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, short> CallStaticShortMethodA;
        public nint CallStaticIntMethod;
        public nint CallStaticIntMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, int> CallStaticIntMethodA;
        public nint CallStaticLongMethod;
        public nint CallStaticLongMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, long> CallStaticLongMethodA;
        public nint CallStaticFloatMethod;
        public nint CallStaticFloatMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, float> CallStaticFloatMethodA;
        public nint CallStaticDoubleMethod;
        public nint CallStaticDoubleMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, double> CallStaticDoubleMethodA;
        public nint CallStaticVoidMethod;
        public nint CallStaticVoidMethodV;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticMethod, JniValue*, void> CallStaticVoidMethodA;
        public delegate* unmanaged<JNIEnvNative*, nint, byte*, byte*, JniStaticField> GetStaticFieldID;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, JniLocalRef> GetStaticObjectField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, byte> GetStaticBooleanField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, sbyte> GetStaticByteField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, ushort> GetStaticCharField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, short> GetStaticShortField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, int> GetStaticIntField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, long> GetStaticLongField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, float> GetStaticFloatField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, double> GetStaticDoubleField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, nint, void> SetStaticObjectField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, byte, void> SetStaticBooleanField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, sbyte, void> SetStaticByteField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, ushort, void> SetStaticCharField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, short, void> SetStaticShortField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, int, void> SetStaticIntField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, long, void> SetStaticLongField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, float, void> SetStaticFloatField;
        public delegate* unmanaged<JNIEnvNative*, nint, JniStaticField, double, void> SetStaticDoubleField;
        /// <summary>
        /// Takes UTF-16 chars plus a count in chars, not a null-terminated string.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, char*, int, JniStringLocalRef> NewString;
        public delegate* unmanaged<JNIEnvNative*, nint, int> GetStringLength;
        public nint GetStringChars;
        public nint ReleaseStringChars;
        public nint NewStringUTF;
        public nint GetStringUTFLength;
        public nint GetStringUTFChars;
        public nint ReleaseStringUTFChars;
        public delegate* unmanaged<JNIEnvNative*, nint, int> GetArrayLength;
        /// <summary>
        /// The argument order is length, then element class, then initial element.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, int, nint, nint, JniObjectArrayLocalRef> NewObjectArray;
        public delegate* unmanaged<JNIEnvNative*, nint, int, JniLocalRef> GetObjectArrayElement;
        public delegate* unmanaged<JNIEnvNative*, nint, int, nint, void> SetObjectArrayElement;
        /// <summary>
        /// The primitive-array slots stay nint and are cast to typed function pointers by the
        /// generic helpers further down.
        /// </summary>
        public nint NewBooleanArray;
        public nint NewByteArray;
        public nint NewCharArray;
        public nint NewShortArray;
        public nint NewIntArray;
        public nint NewLongArray;
        public nint NewFloatArray;
        public nint NewDoubleArray;
        public nint GetBooleanArrayElements;
        public nint GetByteArrayElements;
        public nint GetCharArrayElements;
        public nint GetShortArrayElements;
        public nint GetIntArrayElements;
        public nint GetLongArrayElements;
        public nint GetFloatArrayElements;
        public nint GetDoubleArrayElements;
        public nint ReleaseBooleanArrayElements;
        public nint ReleaseByteArrayElements;
        public nint ReleaseCharArrayElements;
        public nint ReleaseShortArrayElements;
        public nint ReleaseIntArrayElements;
        public nint ReleaseLongArrayElements;
        public nint ReleaseFloatArrayElements;
        public nint ReleaseDoubleArrayElements;
        public nint GetBooleanArrayRegion;
        public nint GetByteArrayRegion;
        public nint GetCharArrayRegion;
        public nint GetShortArrayRegion;
        public nint GetIntArrayRegion;
        public nint GetLongArrayRegion;
        public nint GetFloatArrayRegion;
        public nint GetDoubleArrayRegion;
        public nint SetBooleanArrayRegion;
        public nint SetByteArrayRegion;
        public nint SetCharArrayRegion;
        public nint SetShortArrayRegion;
        public nint SetIntArrayRegion;
        public nint SetLongArrayRegion;
        public nint SetFloatArrayRegion;
        public nint SetDoubleArrayRegion;
        public nint RegisterNatives;
        public nint UnregisterNatives;
        public nint MonitorEnter;
        public nint MonitorExit;
        public nint GetJavaVM;
        /// <summary>
        /// Copies a range of UTF-16 chars into a caller buffer: start index, count, then
        /// destination.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, nint, int, int, char*, void> GetStringRegion;
        public nint GetStringUTFRegion;
        public nint GetPrimitiveArrayCritical;
        public nint ReleasePrimitiveArrayCritical;
        public nint GetStringCritical;
        public nint ReleaseStringCritical;
        public nint NewWeakGlobalRef;
        public nint DeleteWeakGlobalRef;
        /// <summary>
        /// The last slot this struct declares; its offset depends on every slot above it.
        /// </summary>
        public delegate* unmanaged<JNIEnvNative*, byte> ExceptionCheck;
    }

    /// <summary>
    /// Appends one U+0000 before encoding, so "abc" becomes four bytes ending in zero, the
    /// terminator the native side looks for in names and signatures. Each call returns a fresh
    /// array, which the caller's fixed statement pins only for the duration of the native call.
    /// </summary>
    private static byte[] ToNullTerminatedUtf8(string value) => Encoding.UTF8.GetBytes(value + '\0');

    /// <summary>
    /// The native call is evaluated as the argument, so by the time this body runs Java has
    /// returned. CheckException therefore sees any exception left pending, and the value is then
    /// handed back unchanged. Example: Checked(functions.CallIntMethodA(...)) runs the Java call,
    /// then CheckException, then returns the int.
    /// </summary>
    private T Checked<T>(T value)
    {
        CheckException();
        return value;
    }

    /// <summary>
    /// CheckException runs before the reference is inspected. A default local reference, which is
    /// what JNI returns for a Java null, becomes default! for TProxy, so reference-type proxies
    /// come back as null. Any other reference goes to TProxy's static CreateProxyInstance together
    /// with JniInternalMarker.Instance.
    /// </summary>
    private TProxy ToProxy<TProxy>(JniLocalRef localRef) where TProxy : IJavaProxy<TProxy>
    {
        CheckException();
        return localRef.IsDefault ? default! : TProxy.CreateProxyInstance(JniInternalMarker.Instance, localRef);
    }

    /// <summary>
    /// Pins the null-terminated name bytes for the lookup and treats a default reference as
    /// failure. Otherwise the local class reference goes back to the caller.
    /// </summary>
    internal JniClassLocalRef FindClass(string className)
    {
        fixed (byte* name = ToNullTerminatedUtf8(className))
        {
            var localRef = functions.FindClass(_JNIEnvNative, name);
            if (localRef.IsDefault)
            {
                // Clearing comes first because most JNI functions must not be called while an
                // exception is pending. Without it, the code that catches the C# exception would
                // still face the stale Java one on its next JNI call.
                ExceptionClear();
                throw new JniClassNotFoundException($"Java class {className} was not found.");
            }
            return localRef;
        }
    }

    /// <summary>
    /// Resolves an instance method or constructor ID from a name and a JNI descriptor, for example
    /// Add with (I)J for an int parameter and a long result. Both strings stay pinned together for
    /// the call. On failure the Java error is cleared and JniMethodNotFoundException reports the
    /// name, the descriptor and the handle's TypeName.
    /// </summary>
    internal JniMethod GetMethodID(JniClassSafeHandle type, string name, string sig)
    {
        fixed (byte* namePtr = ToNullTerminatedUtf8(name), sigPtr = ToNullTerminatedUtf8(sig))
        {
            var method = functions.GetMethodID(_JNIEnvNative, type.DangerousGetHandle(), namePtr, sigPtr);
            if (method.IsDefault)
            {
                ExceptionClear();
                throw new JniMethodNotFoundException($"Java method {name}{sig} was not found in {type.TypeName}.");
            }
            return method;
        }
    }

    /// <summary>
    /// Follows the same pattern as GetMethodID, but returns JniStaticMethod. That ID fits only the
    /// CallStatic* wrappers, and instance IDs do not fit them.
    /// </summary>
    internal JniStaticMethod GetStaticMethodID(JniClassSafeHandle type, string name, string sig)
    {
        fixed (byte* namePtr = ToNullTerminatedUtf8(name), sigPtr = ToNullTerminatedUtf8(sig))
        {
            var method = functions.GetStaticMethodID(_JNIEnvNative, type.DangerousGetHandle(), namePtr, sigPtr);
            if (method.IsDefault)
            {
                ExceptionClear();
                throw new JniMethodNotFoundException($"Java static method {name}{sig} was not found in {type.TypeName}.");
            }
            return method;
        }
    }

    internal JniField GetFieldID(JniClassSafeHandle type, string name, string sig)
    {
        fixed (byte* namePtr = ToNullTerminatedUtf8(name), sigPtr = ToNullTerminatedUtf8(sig))
        {
            var field = functions.GetFieldID(_JNIEnvNative, type.DangerousGetHandle(), namePtr, sigPtr);
            if (field.IsDefault)
            {
                ExceptionClear();
                throw new JniFieldNotFoundException($"Java field {name} of type {sig} was not found in {type.TypeName}.");
            }
            return field;
        }
    }

    /// <summary>
    /// Static-field counterpart of GetFieldID; the JniStaticField it returns fits only the
    /// GetStatic and SetStatic wrappers.
    /// </summary>
    internal JniStaticField GetStaticFieldID(JniClassSafeHandle type, string name, string sig)
    {
        fixed (byte* namePtr = ToNullTerminatedUtf8(name), sigPtr = ToNullTerminatedUtf8(sig))
        {
            var field = functions.GetStaticFieldID(_JNIEnvNative, type.DangerousGetHandle(), namePtr, sigPtr);
            if (field.IsDefault)
            {
                ExceptionClear();
                throw new JniFieldNotFoundException($"Java static field {name} of type {sig} was not found in {type.TypeName}.");
            }
            return field;
        }
    }

    /// <summary>
    /// Runs constructor ctor on a new instance of type through NewObjectA, passing ctorArgs as one
    /// pinned JniValue array in parameter order. An empty span pins as a null pointer. Checked runs
    /// CheckException after the constructor returns, so a throwing constructor is dealt with before
    /// the local reference is handed back.
    /// </summary>
    internal JniObjectLocalRef NewObject(JniClassSafeHandle type, JniMethod ctor, Span<JniValue> ctorArgs)
    {
        fixed (JniValue* argsPtr = ctorArgs)
            return Checked(functions.NewObjectA(_JNIEnvNative, type.DangerousGetHandle(), ctor, argsPtr));
    }

    /// <summary>
    /// Java strings are UTF-16 like .NET strings, so the chars are passed with no re-encoding.
    /// value.Length counts UTF-16 code units, so a surrogate pair counts as 2. The buffer only
    /// needs pinning for the call, because JNI builds a new Java string from it.
    /// </summary>
    internal JniStringLocalRef NewString(string value)
    {
        fixed (char* chars = value)
            return Checked(functions.NewString(_JNIEnvNative, chars, value.Length));
    }

    /// <summary>
    /// Returns the length in UTF-16 units, the same unit GetStringFromJniStringHandle takes. No
    /// CheckException call follows.
    /// </summary>
    internal int GetStringLength(JniStringSafeHandle value) => functions.GetStringLength(_JNIEnvNative, value.DangerousGetHandle());

    /// <summary>
    /// Copies length units starting at index 0 into a new managed buffer with GetStringRegion, then
    /// builds the string from that buffer. A length of 0 allocates an empty array, pins a null
    /// pointer and yields an empty string. If length exceeds the Java string, JNI raises a Java
    /// exception, and CheckException runs before any string is built.
    /// </summary>
    internal string GetStringFromJniStringHandle(JniStringSafeHandle value, int length)
    {
        var chars = new char[length];
        fixed (char* charsPtr = chars)
            functions.GetStringRegion(_JNIEnvNative, value.DangerousGetHandle(), 0, length, charsPtr);
        CheckException();
        return new string(chars);
    }

    /// <summary>
    /// Creates a global reference and deletes the local one, which the caller hands over.
    /// </summary>
    internal JniGlobalRef NewGlobalRef(JniLocalRef localRef)
    {
        // The global reference is taken before the local one is deleted; in the reverse order
        // NewGlobalRef would receive a reference that is already gone. After this call the
        // caller's localRef no longer refers to anything and must not be used.
        var globalRef = new JniGlobalRef(functions.NewGlobalRef(_JNIEnvNative, localRef._handle));
        functions.DeleteLocalRef(_JNIEnvNative, localRef._handle);
        return globalRef;
    }

    /// <summary>
    /// Takes the raw handle value rather than a wrapper. The global reference must not be used
    /// after this call.
    /// </summary>
    internal void DeleteGlobalRef(IntPtr globalRef) => functions.DeleteGlobalRef(_JNIEnvNative, globalRef);

    /// <summary>
    /// Returns the pending throwable as a local reference, or a default one when nothing is
    /// pending. The exception stays pending.
    /// </summary>
    internal JniThrowableLocalRef ExceptionOccurred() => functions.ExceptionOccurred(_JNIEnvNative);

    /// <summary>
    /// JNI prints the pending exception and its stack trace to the JVM's error stream, and the
    /// exception is cleared as a side effect.
    /// </summary>
    internal void ExceptionDescribe() => functions.ExceptionDescribe(_JNIEnvNative);

    internal void ExceptionClear() => functions.ExceptionClear(_JNIEnvNative);

    /// <summary>
    /// Unlike ExceptionOccurred, this creates no local reference; the byte result is turned into a
    /// bool by testing for nonzero.
    /// </summary>
    internal bool ExceptionCheck() => functions.ExceptionCheck(_JNIEnvNative) != 0;

    /// <summary>
    /// Wraps the returned class local reference in a JniClassSafeHandle. No failure check follows,
    /// because JNI GetObjectClass expects a non-null object.
    /// </summary>
    internal JniClassSafeHandle GetObjectClass(JniObjectSafeHandle instance) => new JniClassSafeHandle(functions.GetObjectClass(_JNIEnvNative, instance.DangerousGetHandle()));

    /// <summary>
    /// A Java class object is itself an object, so its name comes from calling an instance method
    /// on it. The method ID in _getNameMethodId.Value is invoked with no arguments, the result is
    /// wrapped as JavaLangStringProxy through ToProxy, and ToCSharpString converts it.
    /// </summary>
    internal string GetObjectJavaTypeName(JniClassSafeHandle type)
        => CallObjectMethod<JavaLangStringProxy>(type, _getNameMethodId.Value, Span<JniValue>.Empty).ToCSharpString();

    /// <summary>
    /// Argument order matters: passing the String class as subClass and the Object class as
    /// superClass gives true, and the reverse gives false. Any nonzero byte counts as true.
    /// </summary>
    internal bool IsAssignableFrom(JniClassSafeHandle subClass, JniClassSafeHandle superClass)
        => functions.IsAssignableFrom(_JNIEnvNative, subClass.DangerousGetHandle(), superClass.DangerousGetHandle()) != 0;

    /// <summary>
    /// Compares Java identity, not equals(): two different handles to one Java object give true.
    /// </summary>
    internal bool IsSameObject(JniObjectSafeHandle first, JniObjectSafeHandle second)
        => functions.IsSameObject(_JNIEnvNative, first.DangerousGetHandle(), second.DangerousGetHandle()) != 0;

    /// <summary>
    /// The byte-to-bool test runs before Checked, so CheckException comes after the conversion but
    /// still before the result is returned.
    /// </summary>
    internal bool CallBooleanMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallBooleanMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr) != 0);
    }

    internal bool CallStaticBooleanMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallStaticBooleanMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr) != 0);
    }

    /// <summary>
    /// The field accessors here and in each group below go straight to the table and are not
    /// followed by CheckException. Booleans are read as nonzero-is-true and written as exactly 1 or
    /// 0.
    /// </summary>
    internal bool GetBoolField(JniObjectSafeHandle instance, JniField field) => functions.GetBooleanField(_JNIEnvNative, instance.DangerousGetHandle(), field) != 0;
    internal bool GetStaticBoolField(JniClassSafeHandle type, JniStaticField field) => functions.GetStaticBooleanField(_JNIEnvNative, type.DangerousGetHandle(), field) != 0;
    internal void SetBoolField(JniObjectSafeHandle instance, JniField field, bool value) => functions.SetBooleanField(_JNIEnvNative, instance.DangerousGetHandle(), field, (byte)(value ? 1 : 0));
    internal void SetStaticBoolField(JniClassSafeHandle type, JniStaticField field, bool value) => functions.SetStaticBooleanField(_JNIEnvNative, type.DangerousGetHandle(), field, (byte)(value ? 1 : 0));

    /// <summary>
    /// Java byte is signed, so it maps to sbyte: a Java -1 arrives as sbyte -1, not 255.
    /// </summary>
    internal sbyte CallByteMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallByteMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr));
    }

    internal sbyte CallStaticByteMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallStaticByteMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr));
    }

    internal sbyte GetByteField(JniObjectSafeHandle instance, JniField field) => functions.GetByteField(_JNIEnvNative, instance.DangerousGetHandle(), field);
    internal sbyte GetStaticByteField(JniClassSafeHandle type, JniStaticField field) => functions.GetStaticByteField(_JNIEnvNative, type.DangerousGetHandle(), field);
    internal void SetByteField(JniObjectSafeHandle instance, JniField field, sbyte value) => functions.SetByteField(_JNIEnvNative, instance.DangerousGetHandle(), field, value);
    internal void SetStaticByteField(JniClassSafeHandle type, JniStaticField field, sbyte value) => functions.SetStaticByteField(_JNIEnvNative, type.DangerousGetHandle(), field, value);

    /// <summary>
    /// The cast from the unsigned 16-bit jchar to char keeps every bit, so nothing is sign-extended
    /// or lost.
    /// </summary>
    internal char CallCharMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked((char)functions.CallCharMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr));
    }

    internal char CallStaticCharMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked((char)functions.CallStaticCharMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr));
    }

    internal char GetCharField(JniObjectSafeHandle instance, JniField field) => (char)functions.GetCharField(_JNIEnvNative, instance.DangerousGetHandle(), field);
    internal char GetStaticCharField(JniClassSafeHandle type, JniStaticField field) => (char)functions.GetStaticCharField(_JNIEnvNative, type.DangerousGetHandle(), field);
    internal void SetCharField(JniObjectSafeHandle instance, JniField field, char value) => functions.SetCharField(_JNIEnvNative, instance.DangerousGetHandle(), field, (ushort)value);
    internal void SetStaticCharField(JniClassSafeHandle type, JniStaticField field, char value) => functions.SetStaticCharField(_JNIEnvNative, type.DangerousGetHandle(), field, (ushort)value);

    internal short CallShortMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallShortMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr));
    }

    internal short CallStaticShortMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallStaticShortMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr));
    }

    internal short GetShortField(JniObjectSafeHandle instance, JniField field) => functions.GetShortField(_JNIEnvNative, instance.DangerousGetHandle(), field);
    internal short GetStaticShortField(JniClassSafeHandle type, JniStaticField field) => functions.GetStaticShortField(_JNIEnvNative, type.DangerousGetHandle(), field);
    internal void SetShortField(JniObjectSafeHandle instance, JniField field, short value) => functions.SetShortField(_JNIEnvNative, instance.DangerousGetHandle(), field, value);
    internal void SetStaticShortField(JniClassSafeHandle type, JniStaticField field, short value) => functions.SetStaticShortField(_JNIEnvNative, type.DangerousGetHandle(), field, value);

    /// <summary>
    /// jint is 32-bit on every platform, the same size as C# int, so the value passes through
    /// unchanged.
    /// </summary>
    internal int CallIntMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallIntMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr));
    }

    internal int CallStaticIntMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallStaticIntMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr));
    }

    internal int GetIntField(JniObjectSafeHandle instance, JniField field) => functions.GetIntField(_JNIEnvNative, instance.DangerousGetHandle(), field);
    internal int GetStaticIntField(JniClassSafeHandle type, JniStaticField field) => functions.GetStaticIntField(_JNIEnvNative, type.DangerousGetHandle(), field);
    internal void SetIntField(JniObjectSafeHandle instance, JniField field, int value) => functions.SetIntField(_JNIEnvNative, instance.DangerousGetHandle(), field, value);
    internal void SetStaticIntField(JniClassSafeHandle type, JniStaticField field, int value) => functions.SetStaticIntField(_JNIEnvNative, type.DangerousGetHandle(), field, value);

    /// <summary>
    /// jlong is 64-bit, matching C# long; the same holds for jfloat and float and for jdouble and
    /// double in the groups below.
    /// </summary>
    internal long CallLongMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallLongMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr));
    }

    internal long CallStaticLongMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallStaticLongMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr));
    }

    internal long GetLongField(JniObjectSafeHandle instance, JniField field) => functions.GetLongField(_JNIEnvNative, instance.DangerousGetHandle(), field);
    internal long GetStaticLongField(JniClassSafeHandle type, JniStaticField field) => functions.GetStaticLongField(_JNIEnvNative, type.DangerousGetHandle(), field);
    internal void SetLongField(JniObjectSafeHandle instance, JniField field, long value) => functions.SetLongField(_JNIEnvNative, instance.DangerousGetHandle(), field, value);
    internal void SetStaticLongField(JniClassSafeHandle type, JniStaticField field, long value) => functions.SetStaticLongField(_JNIEnvNative, type.DangerousGetHandle(), field, value);

    internal float CallFloatMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallFloatMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr));
    }

    internal float CallStaticFloatMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallStaticFloatMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr));
    }

    internal float GetFloatField(JniObjectSafeHandle instance, JniField field) => functions.GetFloatField(_JNIEnvNative, instance.DangerousGetHandle(), field);
    internal float GetStaticFloatField(JniClassSafeHandle type, JniStaticField field) => functions.GetStaticFloatField(_JNIEnvNative, type.DangerousGetHandle(), field);
    internal void SetFloatField(JniObjectSafeHandle instance, JniField field, float value) => functions.SetFloatField(_JNIEnvNative, instance.DangerousGetHandle(), field, value);
    internal void SetStaticFloatField(JniClassSafeHandle type, JniStaticField field, float value) => functions.SetStaticFloatField(_JNIEnvNative, type.DangerousGetHandle(), field, value);

    internal double CallDoubleMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallDoubleMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr));
    }

    internal double CallStaticDoubleMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallStaticDoubleMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr));
    }

    internal double GetDoubleField(JniObjectSafeHandle instance, JniField field) => functions.GetDoubleField(_JNIEnvNative, instance.DangerousGetHandle(), field);
    internal double GetStaticDoubleField(JniClassSafeHandle type, JniStaticField field) => functions.GetStaticDoubleField(_JNIEnvNative, type.DangerousGetHandle(), field);
    internal void SetDoubleField(JniObjectSafeHandle instance, JniField field, double value) => functions.SetDoubleField(_JNIEnvNative, instance.DangerousGetHandle(), field, value);
    internal void SetStaticDoubleField(JniClassSafeHandle type, JniStaticField field, double value) => functions.SetStaticDoubleField(_JNIEnvNative, type.DangerousGetHandle(), field, value);

    /// <summary>
    /// A void call has no value to pass through Checked. CheckException is therefore called
    /// directly, after the fixed block has unpinned the arguments.
    /// </summary>
    internal void CallVoidMethod(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            functions.CallVoidMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr);
        CheckException();
    }

    internal void CallStaticVoidMethod(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            functions.CallStaticVoidMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr);
        CheckException();
    }

    /// <summary>
    /// Runs the implementation of method as declared in type on instance, bypassing any override in
    /// the object's runtime class. The arguments follow JNI order: object, then class, then method
    /// ID.
    /// </summary>
    internal int CallIntMethodNonVirtual(JniObjectSafeHandle instance, JniClassSafeHandle type, JniMethod method, Span<JniValue> args)
    {
        fixed (JniValue* argsPtr = args)
            return Checked(functions.CallNonvirtualIntMethodA(_JNIEnvNative, instance.DangerousGetHandle(), type.DangerousGetHandle(), method, argsPtr));
    }

    /// <summary>
    /// Object results arrive as a local reference and go through ToProxy. A Java null therefore
    /// becomes default for TProxy, and any pending exception is examined before a proxy is built.
    /// </summary>
    internal TProxy CallObjectMethod<TProxy>(JniObjectSafeHandle instance, JniMethod method, Span<JniValue> args) where TProxy : IJavaProxy<TProxy>
    {
        fixed (JniValue* argsPtr = args)
            return ToProxy<TProxy>(functions.CallObjectMethodA(_JNIEnvNative, instance.DangerousGetHandle(), method, argsPtr));
    }

    internal TProxy CallStaticObjectMethod<TProxy>(JniClassSafeHandle type, JniStaticMethod method, Span<JniValue> args) where TProxy : IJavaProxy<TProxy>
    {
        fixed (JniValue* argsPtr = args)
            return ToProxy<TProxy>(functions.CallStaticObjectMethodA(_JNIEnvNative, type.DangerousGetHandle(), method, argsPtr));
    }

    /// <summary>
    /// Unlike the primitive field reads, object field reads pass through ToProxy, so CheckException
    /// runs here as well.
    /// </summary>
    internal TProxy GetObjectField<TProxy>(JniObjectSafeHandle instance, JniField field) where TProxy : IJavaProxy<TProxy>
        => ToProxy<TProxy>(functions.GetObjectField(_JNIEnvNative, instance.DangerousGetHandle(), field));

    internal TProxy GetStaticObjectField<TProxy>(JniClassSafeHandle type, JniStaticField field) where TProxy : IJavaProxy<TProxy>
        => ToProxy<TProxy>(functions.GetStaticObjectField(_JNIEnvNative, type.DangerousGetHandle(), field));

    /// <summary>
    /// Stores value's underlying reference in the field, with no CheckException afterwards.
    /// </summary>
    internal void SetObjectField(JniObjectSafeHandle instance, JniField field, JniObjectSafeHandle value)
        => functions.SetObjectField(_JNIEnvNative, instance.DangerousGetHandle(), field, value.DangerousGetHandle());

    internal void SetStaticObjectField(JniClassSafeHandle type, JniStaticField field, JniObjectSafeHandle value)
        => functions.SetStaticObjectField(_JNIEnvNative, type.DangerousGetHandle(), field, value.DangerousGetHandle());

    /// <summary>
    /// Takes any array reference, object or primitive, because the JNI call is the same for both.
    /// </summary>
    internal int GetArrayLength(JniObjectSafeHandle array) => functions.GetArrayLength(_JNIEnvNative, array.DangerousGetHandle());

    /// <summary>
    /// Creates size slots, each initially holding initialElement; for example, size 3 with
    /// initialElement s gives [s, s, s]. The local reference is checked for a pending exception
    /// before it is wrapped in a JniObjectArraySafeHandle.
    /// </summary>
    internal JniObjectArraySafeHandle NewObjectArray(int size, JniClassSafeHandle elementType, JniObjectSafeHandle initialElement)
        => new JniObjectArraySafeHandle(Checked(functions.NewObjectArray(_JNIEnvNative, size, elementType.DangerousGetHandle(), initialElement.DangerousGetHandle())));

    /// <summary>
    /// An index outside 0 to length minus 1 makes JNI raise ArrayIndexOutOfBoundsException and
    /// return null. ToProxy calls CheckException before it looks at that null reference.
    /// </summary>
    internal TProxy GetObjectArrayElement<TProxy>(JniObjectArraySafeHandle array, int index) where TProxy : IJavaProxy<TProxy>
        => ToProxy<TProxy>(functions.GetObjectArrayElement(_JNIEnvNative, array.DangerousGetHandle(), index));

    /// <summary>
    /// JNI reports a bad index or an element of the wrong type as a pending Java exception, not as
    /// a return value. That is why CheckException follows the store.
    /// </summary>
    internal void SetObjectArrayElement(JniObjectArraySafeHandle array, int index, JniObjectSafeHandle value)
    {
        functions.SetObjectArrayElement(_JNIEnvNative, array.DangerousGetHandle(), index, value.DangerousGetHandle());
        CheckException();
    }

    /// <summary>
    /// The NewXArray slots are stored as nint, so this casts the slot to the shared shape (env,
    /// size) returning an array reference and calls it; one generic body serves all eight element
    /// types. The raw result is wrapped as JniLocalRef, checked with CheckException, then given to
    /// the JniPrimitiveArraySafeHandle constructor.
    /// </summary>
    private JniPrimitiveArraySafeHandle<TElem> NewArrayGlobal<TElem>(nint function, int size)
    {
        var localRef = new JniLocalRef(((delegate* unmanaged<JNIEnvNative*, int, nint>)function)(_JNIEnvNative, size));
        CheckException();
        return new JniPrimitiveArraySafeHandle<TElem>(localRef);
    }

    /// <summary>
    /// Receives a pointer to the elements plus the isCopy flag JNI writes, which tells whether the
    /// pointer addresses the Java array itself or a copy. Both go into
    /// JNIPrimitiveArrayElementsPtr, which ReleaseArrayElements later needs. Each get must be
    /// matched by a release for the same array.
    /// </summary>
    private JNIPrimitiveArrayElementsPtr<TElem> GetArrayElements<TElem>(nint function, JniPrimitiveArraySafeHandle<TElem> jniArray) where TElem : unmanaged
    {
        byte isCopy;
        var elements = ((delegate* unmanaged<JNIEnvNative*, nint, byte*, TElem*>)function)(_JNIEnvNative, jniArray.DangerousGetHandle(), &isCopy);
        return new JNIPrimitiveArrayElementsPtr<TElem>(elements, isCopy != 0);
    }

    /// <summary>
    /// Passes back the pointer from GetArrayElements, with _arrayReleaseMode cast to int as the JNI
    /// mode. The mode is therefore the same for every release, and it decides whether changes made
    /// through a copy are written back and whether the buffer is freed.
    /// </summary>
    private void ReleaseArrayElements<TElem>(nint function, JniPrimitiveArraySafeHandle<TElem> jniArray, JNIPrimitiveArrayElementsPtr<TElem> arrayElements) where TElem : unmanaged
        => ((delegate* unmanaged<JNIEnvNative*, nint, TElem*, int, void>)function)(_JNIEnvNative, jniArray.DangerousGetHandle(), arrayElements.Ptr, (int)_arrayReleaseMode);

    /// <summary>
    /// Allocates len elements, copies Java elements start through start+len-1 into them, and
    /// returns the array after CheckException; start 2 with len 3 copies elements 2, 3 and 4. A len
    /// of 0 pins a null pointer and returns an empty array. A negative len makes the managed
    /// allocation throw OverflowException before JNI is reached. A range past the end raises
    /// ArrayIndexOutOfBoundsException on the Java side.
    /// </summary>
    private TElem[] GetArrayRegion<TElem>(nint function, JniPrimitiveArraySafeHandle<TElem> jniArray, int start, int len) where TElem : unmanaged
    {
        var values = new TElem[len];
        fixed (TElem* valuesPtr = values)
            ((delegate* unmanaged<JNIEnvNative*, nint, int, int, TElem*, void>)function)(_JNIEnvNative, jniArray.DangerousGetHandle(), start, len, valuesPtr);
        return Checked(values);
    }

    /// <summary>
    /// The whole of valuesToSet is written, so its Length sets the count: three values at start 5
    /// fill elements 5, 6 and 7. An out-of-range write surfaces through the CheckException call
    /// that follows.
    /// </summary>
    private void SetArrayRegion<TElem>(nint function, JniPrimitiveArraySafeHandle<TElem> jniArray, int start, TElem[] valuesToSet) where TElem : unmanaged
    {
        fixed (TElem* valuesPtr = valuesToSet)
            ((delegate* unmanaged<JNIEnvNative*, nint, int, int, TElem*, void>)function)(_JNIEnvNative, jniArray.DangerousGetHandle(), start, valuesToSet.Length, valuesPtr);
        CheckException();
    }

    /// <summary>
    /// bool works as an element type because a C# bool takes one byte in unmanaged memory, the same
    /// size as jboolean.
    /// </summary>
    internal JniPrimitiveArraySafeHandle<bool> NewBoolArrayGlobal(int size) => NewArrayGlobal<bool>(functions.NewBooleanArray, size);
    internal JNIPrimitiveArrayElementsPtr<bool> GetBoolArrayElements(JniPrimitiveArraySafeHandle<bool> jniArray) => GetArrayElements(functions.GetBooleanArrayElements, jniArray);
    internal void ReleaseBoolArrayElements(JniPrimitiveArraySafeHandle<bool> jniArray, JNIPrimitiveArrayElementsPtr<bool> arrayElements) => ReleaseArrayElements(functions.ReleaseBooleanArrayElements, jniArray, arrayElements);
    internal bool[] GetBoolArrayRegion(JniPrimitiveArraySafeHandle<bool> jniArray, int start, int len) => GetArrayRegion(functions.GetBooleanArrayRegion, jniArray, start, len);
    internal void SetBoolArrayRegion(JniPrimitiveArraySafeHandle<bool> jniArray, int start, bool[] valuesToSet) => SetArrayRegion(functions.SetBooleanArrayRegion, jniArray, start, valuesToSet);

    /// <summary>
    /// Java byte arrays are exposed as sbyte, in line with signed Java bytes.
    /// </summary>
    internal JniPrimitiveArraySafeHandle<sbyte> NewSbyteArrayGlobal(int size) => NewArrayGlobal<sbyte>(functions.NewByteArray, size);
    internal JNIPrimitiveArrayElementsPtr<sbyte> GetSbyteArrayElements(JniPrimitiveArraySafeHandle<sbyte> jniArray) => GetArrayElements(functions.GetByteArrayElements, jniArray);
    internal void ReleaseSbyteArrayElements(JniPrimitiveArraySafeHandle<sbyte> jniArray, JNIPrimitiveArrayElementsPtr<sbyte> arrayElements) => ReleaseArrayElements(functions.ReleaseByteArrayElements, jniArray, arrayElements);
    internal sbyte[] GetSbyteArrayRegion(JniPrimitiveArraySafeHandle<sbyte> jniArray, int start, int len) => GetArrayRegion(functions.GetByteArrayRegion, jniArray, start, len);
    internal void SetSbyteArrayRegion(JniPrimitiveArraySafeHandle<sbyte> jniArray, int start, sbyte[] valuesToSet) => SetArrayRegion(functions.SetByteArrayRegion, jniArray, start, valuesToSet);

    /// <summary>
    /// jchar arrays map to char, since both are unsigned 16-bit.
    /// </summary>
    internal JniPrimitiveArraySafeHandle<char> NewCharArrayGlobal(int size) => NewArrayGlobal<char>(functions.NewCharArray, size);
    internal JNIPrimitiveArrayElementsPtr<char> GetCharArrayElements(JniPrimitiveArraySafeHandle<char> jniArray) => GetArrayElements(functions.GetCharArrayElements, jniArray);
    internal void ReleaseCharArrayElements(JniPrimitiveArraySafeHandle<char> jniArray, JNIPrimitiveArrayElementsPtr<char> arrayElements) => ReleaseArrayElements(functions.ReleaseCharArrayElements, jniArray, arrayElements);
    internal char[] GetCharArrayRegion(JniPrimitiveArraySafeHandle<char> jniArray, int start, int len) => GetArrayRegion(functions.GetCharArrayRegion, jniArray, start, len);
    internal void SetCharArrayRegion(JniPrimitiveArraySafeHandle<char> jniArray, int start, char[] valuesToSet) => SetArrayRegion(functions.SetCharArrayRegion, jniArray, start, valuesToSet);

    internal JniPrimitiveArraySafeHandle<short> NewShortArrayGlobal(int size) => NewArrayGlobal<short>(functions.NewShortArray, size);
    internal JNIPrimitiveArrayElementsPtr<short> GetShortArrayElements(JniPrimitiveArraySafeHandle<short> jniArray) => GetArrayElements(functions.GetShortArrayElements, jniArray);
    internal void ReleaseShortArrayElements(JniPrimitiveArraySafeHandle<short> jniArray, JNIPrimitiveArrayElementsPtr<short> arrayElements) => ReleaseArrayElements(functions.ReleaseShortArrayElements, jniArray, arrayElements);
    internal short[] GetShortArrayRegion(JniPrimitiveArraySafeHandle<short> jniArray, int start, int len) => GetArrayRegion(functions.GetShortArrayRegion, jniArray, start, len);
    internal void SetShortArrayRegion(JniPrimitiveArraySafeHandle<short> jniArray, int start, short[] valuesToSet) => SetArrayRegion(functions.SetShortArrayRegion, jniArray, start, valuesToSet);

    internal JniPrimitiveArraySafeHandle<int> NewIntArrayGlobal(int size) => NewArrayGlobal<int>(functions.NewIntArray, size);
    internal JNIPrimitiveArrayElementsPtr<int> GetIntArrayElements(JniPrimitiveArraySafeHandle<int> jniArray) => GetArrayElements(functions.GetIntArrayElements, jniArray);
    internal void ReleaseIntArrayElements(JniPrimitiveArraySafeHandle<int> jniArray, JNIPrimitiveArrayElementsPtr<int> arrayElements) => ReleaseArrayElements(functions.ReleaseIntArrayElements, jniArray, arrayElements);
    internal int[] GetIntArrayRegion(JniPrimitiveArraySafeHandle<int> jniArray, int start, int len) => GetArrayRegion(functions.GetIntArrayRegion, jniArray, start, len);
    internal void SetIntArrayRegion(JniPrimitiveArraySafeHandle<int> jniArray, int start, int[] valuesToSet) => SetArrayRegion(functions.SetIntArrayRegion, jniArray, start, valuesToSet);

    internal JniPrimitiveArraySafeHandle<long> NewLongArrayGlobal(int size) => NewArrayGlobal<long>(functions.NewLongArray, size);
    internal JNIPrimitiveArrayElementsPtr<long> GetLongArrayElements(JniPrimitiveArraySafeHandle<long> jniArray) => GetArrayElements(functions.GetLongArrayElements, jniArray);
    internal void ReleaseLongArrayElements(JniPrimitiveArraySafeHandle<long> jniArray, JNIPrimitiveArrayElementsPtr<long> arrayElements) => ReleaseArrayElements(functions.ReleaseLongArrayElements, jniArray, arrayElements);
    internal long[] GetLongArrayRegion(JniPrimitiveArraySafeHandle<long> jniArray, int start, int len) => GetArrayRegion(functions.GetLongArrayRegion, jniArray, start, len);
    internal void SetLongArrayRegion(JniPrimitiveArraySafeHandle<long> jniArray, int start, long[] valuesToSet) => SetArrayRegion(functions.SetLongArrayRegion, jniArray, start, valuesToSet);

    internal JniPrimitiveArraySafeHandle<float> NewFloatArrayGlobal(int size) => NewArrayGlobal<float>(functions.NewFloatArray, size);
    internal JNIPrimitiveArrayElementsPtr<float> GetFloatArrayElements(JniPrimitiveArraySafeHandle<float> jniArray) => GetArrayElements(functions.GetFloatArrayElements, jniArray);
    internal void ReleaseFloatArrayElements(JniPrimitiveArraySafeHandle<float> jniArray, JNIPrimitiveArrayElementsPtr<float> arrayElements) => ReleaseArrayElements(functions.ReleaseFloatArrayElements, jniArray, arrayElements);
    internal float[] GetFloatArrayRegion(JniPrimitiveArraySafeHandle<float> jniArray, int start, int len) => GetArrayRegion(functions.GetFloatArrayRegion, jniArray, start, len);
    internal void SetFloatArrayRegion(JniPrimitiveArraySafeHandle<float> jniArray, int start, float[] valuesToSet) => SetArrayRegion(functions.SetFloatArrayRegion, jniArray, start, valuesToSet);

    /// <summary>
    /// In each group, every method only picks the table slot for its element type. The TElem
    /// argument must match that slot, because the cast inside the generic helpers is not checked
    /// against it.
    /// </summary>
    internal JniPrimitiveArraySafeHandle<double> NewDoubleArrayGlobal(int size) => NewArrayGlobal<double>(functions.NewDoubleArray, size);
    internal JNIPrimitiveArrayElementsPtr<double> GetDoubleArrayElements(JniPrimitiveArraySafeHandle<double> jniArray) => GetArrayElements(functions.GetDoubleArrayElements, jniArray);
    internal void ReleaseDoubleArrayElements(JniPrimitiveArraySafeHandle<double> jniArray, JNIPrimitiveArrayElementsPtr<double> arrayElements) => ReleaseArrayElements(functions.ReleaseDoubleArrayElements, jniArray, arrayElements);
    internal double[] GetDoubleArrayRegion(JniPrimitiveArraySafeHandle<double> jniArray, int start, int len) => GetArrayRegion(functions.GetDoubleArrayRegion, jniArray, start, len);
    internal void SetDoubleArrayRegion(JniPrimitiveArraySafeHandle<double> jniArray, int start, double[] valuesToSet) => SetArrayRegion(functions.SetDoubleArrayRegion, jniArray, start, valuesToSet);
}
