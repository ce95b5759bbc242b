/*
 * Drives the low-level JNI layer directly against the runtimetests/Sample Java class. Method and
 * field IDs are looked up by name and JNI descriptor, then used through typed Call, Get and Set
 * methods with JniValue argument arrays. Further tests cover VM creation, version parsing, failed
 * lookups, Java exceptions, strings, object identity and disposal, boxed values, arrays, and calls
 * from threads the JVM did not start. All tests share one VM and the static Sample type.
 */
using JavaInterop.Common.Exceptions;
using JavaInterop.JNI.Exceptions;
using JavaInterop.JNI.InvocationAPI;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.Java.Proxies;
using JavaInterop.JNI.Java.Proxies.Arrays;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.JNITypes;
using JavaInterop.Proxies.Wrappers;

namespace JavaInterop.Tests;

[Collection(JvmCollection.Name)]
public class RuntimeTests
{
    /// <summary>
    /// Looked up once and shared by every test; it is never disposed, unlike the per-test Derived
    /// type.
    /// </summary>
    private static readonly JavaType _sample = new("runtimetests/Sample");

    /// <summary>
    /// Lets a call site list its arguments inline; it returns the params array unchanged.
    /// </summary>
    private static JniValue[] Args(params JniValue[] values) => values;

    /// <summary>
    /// The collection fixture has already created the VM, so a second Create must throw
    /// JavaVMException.
    /// </summary>
    [Fact]
    public void SecondCreateFails() => Assert.Throws<JavaVMException>(() => JavaVM.Create());

    [Fact]
    public void BareMajorVersionFromJavaMinusVersion()
    {
        // Builds a fake java executable: a shell script that writes a version line with only a
        // major version to stderr, where java -version writes it.
        var java = Path.Combine(Directory.CreateTempSubdirectory().FullName, "java");
        File.WriteAllText(java, "#!/bin/sh\necho 'openjdk version \"25\" 2025-09-16 LTS' >&2\n");
        File.SetUnixFileMode(java, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        // GetJavaVersion is private and static, so it is reached by reflection and given the
        // script path; a bare 25 must parse as Version(25, 0).
        var getJavaVersion = typeof(JavaVM).GetMethod("GetJavaVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!;
        Assert.Equal(new Version(25, 0), getJavaVersion.Invoke(null, [java]));
    }

    [Fact]
    public void StaticMethodsOfEveryPrimitiveType()
    {
        Assert.False(_sample.CallStaticBooleanMethod(_sample.GetStaticMethodID("negate", "(Z)Z"), Args(new JniValue(true))));
        Assert.Equal((sbyte)-128, _sample.CallStaticByteMethod(_sample.GetStaticMethodID("incrementByte", "(B)B"), Args(new JniValue((byte)127))));
        Assert.Equal('b', _sample.CallStaticCharMethod(_sample.GetStaticMethodID("nextChar", "(C)C"), Args(new JniValue('a'))));
        Assert.Equal((short)42, _sample.CallStaticShortMethod(_sample.GetStaticMethodID("twiceShort", "(S)S"), Args(new JniValue((short)21))));
        Assert.Equal(5, _sample.CallStaticIntMethod(_sample.GetStaticMethodID("add", "(II)I"), Args(new JniValue(2), new JniValue(3))));
        // The argument is outside int range, so this checks that the J path keeps all 64 bits.
        Assert.Equal(6_000_000_000L, _sample.CallStaticLongMethod(_sample.GetStaticMethodID("multiply", "(JJ)J"), Args(new JniValue(3_000_000_000L), new JniValue(2L))));
        Assert.Equal(1.25f, _sample.CallStaticFloatMethod(_sample.GetStaticMethodID("half", "(F)F"), Args(new JniValue(2.5f))));
        Assert.Equal(6.25, _sample.CallStaticDoubleMethod(_sample.GetStaticMethodID("square", "(D)D"), Args(new JniValue(2.5))));
        var greeting = _sample.CallStaticObjectMethod<JavaLangStringProxy>(_sample.GetStaticMethodID("greet", "(Ljava/lang/String;)Ljava/lang/String;"), Args(JavaString.StringToJniValueLocal("JNI")));
        Assert.Equal("Hello JNI", greeting.ToCSharpString());
        // A null Java reference comes back as a null proxy, not a wrapper.
        Assert.Null(_sample.CallStaticObjectMethod<JavaLangObjectProxy>(_sample.GetStaticMethodID("nothing", "()Ljava/lang/Object;"), Args()));
    }

    [Fact]
    public void InstanceMethodsOfEveryPrimitiveType_OnObjectFromInvokeCtor()
    {
        // Every later expectation depends on the counter left by this constructor and
        // addToCounter, so these calls must stay in this order.
        var sample = _sample.InvokeCtor(_sample.GetMethodID("<init>", "(I)V"), Args(new JniValue(4)));
        Assert.Equal(6, sample.CallIntMethod(_sample.GetMethodID("addToCounter", "(I)I"), Args(new JniValue(2))));
        Assert.True(sample.CallBooleanMethod(_sample.GetMethodID("isPositive", "()Z"), Args()));
        Assert.Equal((sbyte)6, sample.CallByteMethod(_sample.GetMethodID("counterAsByte", "()B"), Args()));
        Assert.Equal('g', sample.CallCharMethod(_sample.GetMethodID("counterAsChar", "()C"), Args()));
        Assert.Equal((short)6, sample.CallShortMethod(_sample.GetMethodID("counterAsShort", "()S"), Args()));
        Assert.Equal(60_000_000_000L, sample.CallLongMethod(_sample.GetMethodID("counterAsLong", "()J"), Args()));
        Assert.Equal(1.5f, sample.CallFloatMethod(_sample.GetMethodID("counterAsFloat", "()F"), Args()));
        Assert.Equal(0.75, sample.CallDoubleMethod(_sample.GetMethodID("counterAsDouble", "()D"), Args()));
        sample.CallVoidMethod(_sample.GetMethodID("reset", "()V"), Args());
        // After reset the field is read directly by field ID, confirming the void call changed the
        // object's state.
        Assert.Equal(0, sample.GetIntField(_sample.GetFieldId("counter", "I")));
    }

    [Fact]
    public void NonVirtualCallAndAssignability()
    {
        using var derivedType = new JavaType("runtimetests/Sample$Derived");
        var derived = derivedType.InvokeCtor(derivedType.GetMethodID("<init>", "()V"), Args());
        var describe = _sample.GetMethodID("describe", "()I");
        // The method ID comes from the base class; the virtual call still reaches the Derived
        // override, while the nonvirtual call with _sample as the class forces the base
        // implementation.
        Assert.Equal(2, derived.CallIntMethod(describe, Args()));
        Assert.Equal(1, derived.CallIntMethodNonVirtual(describe, _sample, Args()));
        // Assignability is directional: the derived class is assignable to the base, not the
        // reverse.
        Assert.True(_sample.IsAssignableFrom(derivedType));
        Assert.False(derivedType.IsAssignableFrom(_sample));
    }

    [Fact]
    public void FieldsAndStaticFieldsGetAndSet()
    {
        var sample = _sample.InvokeCtor(_sample.GetMethodID("<init>", "()V"), Args());
        sample.SetBoolField(_sample.GetFieldId("flag", "Z"), true);
        sample.SetByteField(_sample.GetFieldId("smallNumber", "B"), -3);
        sample.SetCharField(_sample.GetFieldId("letter", "C"), 'x');
        sample.SetShortField(_sample.GetFieldId("shortNumber", "S"), 300);
        // long.MaxValue checks that all 64 bits survive the J field round trip.
        sample.SetLongField(_sample.GetFieldId("bigNumber", "J"), long.MaxValue);
        sample.SetFloatField(_sample.GetFieldId("ratio", "F"), 0.5f);
        sample.SetDoubleField(_sample.GetFieldId("precise", "D"), Math.PI);
        sample.SetObjectField(_sample.GetFieldId("name", "Ljava/lang/String;"), new JavaLangStringProxy("renamed"));
        Assert.True(sample.GetBoolField(_sample.GetFieldId("flag", "Z")));
        Assert.Equal((sbyte)-3, sample.GetByteField(_sample.GetFieldId("smallNumber", "B")));
        Assert.Equal('x', sample.GetCharField(_sample.GetFieldId("letter", "C")));
        Assert.Equal((short)300, sample.GetShortField(_sample.GetFieldId("shortNumber", "S")));
        Assert.Equal(long.MaxValue, sample.GetLongField(_sample.GetFieldId("bigNumber", "J")));
        Assert.Equal(0.5f, sample.GetFloatField(_sample.GetFieldId("ratio", "F")));
        Assert.Equal(Math.PI, sample.GetDoubleField(_sample.GetFieldId("precise", "D")));
        Assert.Equal("renamed", sample.GetObjectField<JavaLangStringProxy>(_sample.GetFieldId("name", "Ljava/lang/String;")).ToCSharpString());

        var counter = _sample.GetStaticFieldId("staticCounter", "I");
        // The static field is set through a Java method and read through JNI, then written through
        // JNI and read again, so both directions are checked.
        _sample.CallStaticVoidMethod(_sample.GetStaticMethodID("setStaticCounter", "(I)V"), Args(new JniValue(11)));
        Assert.Equal(11, _sample.GetStaticIntField(counter));
        _sample.SetStaticIntField(counter, 12);
        Assert.Equal(12, _sample.GetStaticIntField(counter));
        var staticName = _sample.GetStaticFieldId("staticName", "Ljava/lang/String;");
        _sample.SetStaticStringField(staticName, new JavaLangStringProxy("changed"));
        Assert.Equal("changed", _sample.GetStaticObjectField<JavaLangStringProxy>(staticName).ToCSharpString());
    }

    [Fact]
    public void MissingClassMethodAndFieldThrowTheirExceptions()
    {
        // A missing class fails as soon as the JavaType is constructed.
        Assert.Throws<JniClassNotFoundException>(() => new JavaType("runtimetests/Missing"));
        // ThrowsAny only requires the JavaInteropException base, so the exact runtime type is
        // checked by its name.
        var method = Assert.ThrowsAny<JavaInteropException>(() => _sample.GetMethodID("missing", "()V"));
        Assert.Equal("JniMethodNotFoundException", method.GetType().Name);
        // add exists with descriptor (II)I, so a wrong descriptor alone fails the lookup; the
        // counter field below fails the same way with J in place of I.
        var staticMethod = Assert.ThrowsAny<JavaInteropException>(() => _sample.GetStaticMethodID("add", "(I)I"));
        Assert.Equal("JniMethodNotFoundException", staticMethod.GetType().Name);
        var field = Assert.ThrowsAny<JavaInteropException>(() => _sample.GetFieldId("counter", "J"));
        Assert.Equal("JniFieldNotFoundException", field.GetType().Name);
        var staticField = Assert.ThrowsAny<JavaInteropException>(() => _sample.GetStaticFieldId("missing", "I"));
        Assert.Equal("JniFieldNotFoundException", staticField.GetType().Name);
    }

    [Fact]
    public void JavaExceptionSurfacesWithItsToString()
    {
        var fail = _sample.GetStaticMethodID("fail", "(Ljava/lang/String;)V");
        var ex = Assert.Throws<JavaInteropException>(() => _sample.CallStaticVoidMethod(fail, Args(JavaString.StringToJniValueLocal("broken"))));
        // The message carries the Java exception's class name and message in Java's toString form.
        Assert.Contains("java.lang.IllegalStateException: broken", ex.Message);
        // the exception was cleared: the next call works
        Assert.Equal(3, _sample.CallStaticIntMethod(_sample.GetStaticMethodID("add", "(II)I"), Args(new JniValue(1), new JniValue(2))));
    }

    [Fact]
    public void StringsBothWays()
    {
        // A C# string converts implicitly to a proxy here, and a proxy converts implicitly back to
        // string two lines below.
        JavaLangStringProxy proxy = "Grüße ✓";
        // Java upper-cases ß to SS, so the result is one character longer than the input.
        Assert.Equal("GRÜSSE ✓", proxy.ToUpperCase().ToCSharpString());
        string lower = new JavaLangStringProxy("MiXeD").ToLowerCase();
        Assert.Equal("mixed", lower);
        // The parameterless constructor yields an empty Java string, not null.
        Assert.Equal("", new JavaLangStringProxy().ToCSharpString());
        var greet = _sample.GetStaticMethodID("greet", "(Ljava/lang/String;)Ljava/lang/String;");
        var global = JavaString.StringToJniValueGlobal("global");
        // A full collection and finalizer pass runs before the call, checking that the global
        // reference still works afterwards.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Assert.Equal("Hello global", _sample.CallStaticObjectMethod<JavaLangStringProxy>(greet, Args(global)).ToCSharpString());
    }

    [Fact]
    public void JavaLangObjectsAllocatedComparedAndDisposed()
    {
        using var first = JavaLangObjectProxy.AllocateNewJavaLangObject();
        var second = JavaLangObjectProxy.AllocateNewJavaLangObject();
        // Identity is by Java object: an object matches itself, and two separate allocations
        // differ.
        Assert.True(first.IsSameJavaObject(first));
        Assert.False(first.IsSameJavaObject(second));
        Assert.False(first.IsNull());
        Assert.Equal("java.lang.Object", first.GetJavaTypeName());
        // Disposing twice must not throw; first is disposed by its using declaration when the test
        // ends.
        second.Dispose();
        second.Dispose();
    }

    [Fact]
    public void BoxedValuesReadFromJava()
    {
        // Looks up a one-argument static method and wraps its result in the requested proxy type
        // T.
        T Boxed<T>(string name, string sig, JniValue arg) where T : JNI.Java.IJavaProxy<T>
            => _sample.CallStaticObjectMethod<T>(_sample.GetStaticMethodID(name, sig), Args(arg));
        // Each expected value differs from its argument, so an echoed input cannot pass; for
        // example 7 goes in and 7000 is expected back as an Integer.
        Assert.False(Boxed<JavaLangBooleanProxy>("boxedBoolean", "(Z)Ljava/lang/Boolean;", new JniValue(true)).Value);
        Assert.Equal((sbyte)8, Boxed<JavaLangByteProxy>("boxedByte", "(B)Ljava/lang/Byte;", new JniValue((byte)7)).Value);
        Assert.Equal('d', Boxed<JavaLangCharacterProxy>("boxedCharacter", "(C)Ljava/lang/Character;", new JniValue('c')).Value);
        Assert.Equal(5.0, Boxed<JavaLangDoubleProxy>("boxedDouble", "(D)Ljava/lang/Double;", new JniValue(2.5)).Value);
        Assert.Equal(3f, Boxed<JavaLangFloatProxy>("boxedFloat", "(F)Ljava/lang/Float;", new JniValue(1.5f)).Value);
        Assert.Equal(7000, Boxed<JavaLangIntegerProxy>("boxedInteger", "(I)Ljava/lang/Integer;", new JniValue(7)).Value);
        Assert.Equal(5_000_000_000_000L, Boxed<JavaLangLongProxy>("boxedLong", "(J)Ljava/lang/Long;", new JniValue(5_000_000_000L)).Value);
        Assert.Equal((short)120, Boxed<JavaLangShortProxy>("boxedShort", "(S)Ljava/lang/Short;", new JniValue((short)12)).Value);
    }

    /// <summary>
    /// Needs at least two values because it reads and writes at index 1; with (-1, 2, 3) it expects
    /// [2, 3] from 1.., then writes -1 at index 1 and reads it back. A new length-3 array must hold
    /// default(T) in every slot.
    /// </summary>
    private static void AssertPrimitiveArrayRoundTrip<T>(params T[] values) where T : unmanaged
    {
        var array = new JavaPrimitiveArrayProxy<T>(values);
        Assert.Equal(values, array.GetCopyOfArray());
        Assert.Equal(values[1..], array.GetCopyOfRange(1..));
        array.SetRange(new[] { values[0] }, 1);
        Assert.Equal(values[0], array.GetCopyOfRange(1..2)[0]);
        Assert.Equal(new T[3], new JavaPrimitiveArrayProxy<T>(3).GetCopyOfArray());
    }

    [Fact]
    public void PrimitiveArraysOfTheEightElementTypes()
    {
        AssertPrimitiveArrayRoundTrip(true, false, false);
        AssertPrimitiveArrayRoundTrip<sbyte>(-1, 2, 3);
        // ž lies outside ASCII, checking that a full UTF-16 char survives the round trip.
        AssertPrimitiveArrayRoundTrip('a', 'ž', 'c');
        AssertPrimitiveArrayRoundTrip<short>(1, -2, 3);
        AssertPrimitiveArrayRoundTrip(1, 2, int.MinValue);
        AssertPrimitiveArrayRoundTrip(long.MaxValue, 2L, 3L);
        AssertPrimitiveArrayRoundTrip(0.5f, 1f, 2f);
        AssertPrimitiveArrayRoundTrip(0.25, 1.0, double.MaxValue);
    }

    [Fact]
    public void ArrayElementsLoadWriteBackAndErrors()
    {
        var array = new JavaPrimitiveArrayProxy<int>(new[] { 1, 2, 3 });
        // The loaded elements are a writable view of length 3; while they are held a second load
        // throws, and the write shows in the Java array after release.
        var elements = array.LoadJavaArrayElements();
        Assert.Equal(3, elements.Length);
        elements[0] = 10;
        Assert.Throws<JavaInteropException>(() => array.LoadJavaArrayElements());
        array.ReleaseJavaArrayElements();
        Assert.Equal(new[] { 10, 2, 3 }, array.GetCopyOfArray());
        // Loading works again after release, and the using block disposes the elements.
        using (array.LoadJavaArrayElements()) { }

        // Writing two values from index 2 needs indexes 2 and 3, past the end of a length-3 array,
        // so it throws with that length in the message.
        var outOfRange = Assert.Throws<ArgumentOutOfRangeException>(() => array.SetRange(new[] { 1, 2 }, 2));
        Assert.StartsWith("Length of Java array is 3. Attempt to access indexes up to 3.", outOfRange.Message);
        Assert.Throws<ArgumentException>(() => new JavaPrimitiveArrayProxy<int>(-1));
        Assert.Throws<ArgumentException>(() => new JavaObjectArrayProxy<JavaLangStringProxy>(-1));
    }

    [Fact]
    public void ObjectArrays()
    {
        var empty = new JavaObjectArrayProxy<JavaLangStringProxy>(2);
        Assert.Equal(2, empty.Lenght);
        // A new object array holds null in each slot, read back as a null proxy.
        Assert.Null(empty[0]);
        empty[1] = "set";
        Assert.Equal("set", empty[1].ToCSharpString());

        var filled = new JavaObjectArrayProxy<JavaLangStringProxy>(3, "same");
        // The fill constructor stores one Java object in every slot, so the slots are identical,
        // not equal copies.
        Assert.True(filled[0].IsSameJavaObject(filled[2]));

        var fromArray = new JavaObjectArrayProxy<JavaLangIntegerProxy>(new[] { JavaLangIntegerProxy.ValueOf(1), JavaLangIntegerProxy.ValueOf(2) });
        Assert.Equal(2, fromArray[1].Value);

        var nested = new JavaObjectArrayProxy<JavaObjectArrayProxy<JavaLangStringProxy>>(new[] { filled, empty });
        Assert.Equal("[[Ljava.lang.String;", nested.GetJavaTypeName());
        Assert.Equal("same", nested[0][1].ToCSharpString());
        var ofPrimitive = new JavaObjectArrayProxy<JavaPrimitiveArrayProxy<int>>(1, new JavaPrimitiveArrayProxy<int>(new[] { 4 }));
        Assert.Equal("[[I", ofPrimitive.GetJavaTypeName());
        Assert.Equal(new[] { 4 }, ofPrimitive[0].GetCopyOfArray());
    }

    [Fact]
    public void NewThreadIsAttachedAndCallsJava()
    {
        string? result = null;
        Exception? error = null;
        // The JVM did not start this thread; failures are caught and stored because an exception
        // on another thread would not fail the test.
        var thread = new Thread(() =>
        {
            try { result = new JavaLangStringProxy("thread").ToUpperCase(); }
            catch (Exception ex) { error = ex; }
        });
        thread.Start();
        thread.Join();
        Assert.Null(error);
        Assert.Equal("THREAD", result);
        // A thread-pool thread is checked the same way through Task.Run.
        Assert.Equal("POOL", Task.Run(() => new JavaLangStringProxy("pool").ToUpperCase().ToCSharpString()).Result);
    }
}
