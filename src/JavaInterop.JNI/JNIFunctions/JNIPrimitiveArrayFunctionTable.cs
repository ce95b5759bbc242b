/*
 * Gives each Java primitive array type five static operations: create an array, obtain its
 * elements, release them, read a region and write a region. It registers all of them in one
 * dictionary keyed by the managed element type. Every method takes the `JNIEnv` as its first
 * argument and forwards to the instance method of the same name on it. Generic code can then get
 * the operations for an element type at run time by looking up `typeof(T)` instead of branching on
 * each type. The eight sections repeat the same pattern and differ only in element type and in
 * which `JNIEnv` method they call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.JNIFunctions
{
    /// <summary>
    /// The class is static so each method group converts to a delegate without capturing any
    /// environment. The environment in use is supplied on every call instead, which lets one shared
    /// table serve any `JNIEnv`.
    /// </summary>
    internal static class JNIPrimitiveArrayFunctionTable
    {

        /// <summary>
        /// `size` is the element count of the new Java array; for example, 4 gives a Java boolean
        /// array of length 4 whose handle is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JniPrimitiveArraySafeHandle<bool> NewBoolArrayGlobal(JNIEnv jniEnv, int size)
        {
            return jniEnv.NewBoolArrayGlobal(size);
        }


        /// <summary>
        /// Under JNI, each successful `Get…ArrayElements` must be matched by a
        /// `Release…ArrayElements` on the same array. The pointer returned here therefore has to
        /// reach `ReleaseBoolArrayElements` together with this same `jniArray`.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JNIPrimitiveArrayElementsPtr<bool> GetBoolArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<bool> jniArray)
        {
            return jniEnv.GetBoolArrayElements(jniArray);
        }

        /// <summary>
        /// Hands the element pointer back with the array it came from, ending the hold begun by
        /// `GetBoolArrayElements`. The pointer should not be read after this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal static void ReleaseBoolArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<bool> jniArray, JNIPrimitiveArrayElementsPtr<bool> arrayElements)
            {
            jniEnv.ReleaseBoolArrayElements(jniArray, arrayElements);
            }

        /// <summary>
        /// Reads `len` elements beginning at index `start` and returns them as a managed `bool[]`.
        /// For example, `start` 2 and `len` 3 read Java indices 2, 3 and 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool[] GetBoolArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<bool> jniArray, int start, int len)
            {
            return jniEnv.GetBoolArrayRegion(jniArray, start, len);
            }

        /// <summary>
        /// No length parameter is needed: the count comes from `valuesToSet`. For example, `start`
        /// 1 with four values writes Java indices 1 to 4 and leaves the rest unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal static void SetBoolArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<bool> jniArray, int start, bool[] valuesToSet)
            {
            jniEnv.SetBoolArrayRegion(jniArray, start, valuesToSet);
            }





        /// <summary>
        /// `sbyte` is used because Java byte is a signed 8-bit type, so values from -128 to 127
        /// correspond one to one. Unsigned `byte` has no entry in the table.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JniPrimitiveArraySafeHandle<sbyte> NewSbyteArrayGlobal(JNIEnv jniEnv, int size)
            {
            return jniEnv.NewSbyteArrayGlobal(size);
            }


        /// <summary>
        /// Same pairing rule as the bool section: the result must be passed to
        /// `ReleaseSbyteArrayElements` with this `jniArray`.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JNIPrimitiveArrayElementsPtr<sbyte> GetSbyteArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<sbyte> jniArray)
            {
            return jniEnv.GetSbyteArrayElements(jniArray);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ReleaseSbyteArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<sbyte> jniArray, JNIPrimitiveArrayElementsPtr<sbyte> arrayElements)
            {
            jniEnv.ReleaseSbyteArrayElements(jniArray, arrayElements);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static sbyte[] GetSbyteArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<sbyte> jniArray, int start, int len)
            {
            return jniEnv.GetSbyteArrayRegion(jniArray, start, len);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void SetSbyteArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<sbyte> jniArray, int start, sbyte[] valuesToSet)
            {
            jniEnv.SetSbyteArrayRegion(jniArray, start, valuesToSet);
            }


        /// <summary>
        /// C# `char` and Java char are both 16-bit UTF-16 code units, so element sizes match
        /// between the two sides.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JniPrimitiveArraySafeHandle<char> NewCharArrayGlobal(JNIEnv jniEnv, int size)
            {
            return jniEnv.NewCharArrayGlobal(size);
            }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JNIPrimitiveArrayElementsPtr<char> GetCharArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<char> jniArray)
            {
            return jniEnv.GetCharArrayElements(jniArray);
            }

        /// <summary>
        /// Must receive the pointer that `GetCharArrayElements` returned for this same array.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ReleaseCharArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<char> jniArray, JNIPrimitiveArrayElementsPtr<char> arrayElements)
            {
            jniEnv.ReleaseCharArrayElements(jniArray, arrayElements);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static char[] GetCharArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<char> jniArray, int start, int len)
            {
            return jniEnv.GetCharArrayRegion(jniArray, start, len);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void SetCharArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<char> jniArray, int start, char[] valuesToSet)
            {
            jniEnv.SetCharArrayRegion(jniArray, start, valuesToSet);
            }


        /// <summary>
        /// C# `short` and Java short are both signed 16-bit, ranging from -32768 to 32767.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JniPrimitiveArraySafeHandle<short> NewShortArrayGlobal(JNIEnv jniEnv, int size)
            {
            return jniEnv.NewShortArrayGlobal(size);
            }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JNIPrimitiveArrayElementsPtr<short> GetShortArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<short> jniArray)
            {
            return jniEnv.GetShortArrayElements(jniArray);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ReleaseShortArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<short> jniArray, JNIPrimitiveArrayElementsPtr<short> arrayElements)
            {
            jniEnv.ReleaseShortArrayElements(jniArray, arrayElements);
            }

        /// <summary>
        /// For example, `start` 0 and `len` 5 return the first five Java shorts as a managed
        /// `short[]` of length 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static short[] GetShortArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<short> jniArray, int start, int len)
            {
            return jniEnv.GetShortArrayRegion(jniArray, start, len);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void SetShortArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<short> jniArray, int start, short[] valuesToSet)
            {
            jniEnv.SetShortArrayRegion(jniArray, start, valuesToSet);
            }



        /// <summary>
        /// C# `int` and Java int are both signed 32-bit, so values map one to one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JniPrimitiveArraySafeHandle<int> NewIntArrayGlobal(JNIEnv jniEnv, int size)
            {
            return jniEnv.NewIntArrayGlobal(size);
            }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JNIPrimitiveArrayElementsPtr<int> GetIntArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<int> jniArray)
            {
            return jniEnv.GetIntArrayElements(jniArray);
            }

        /// <summary>
        /// Releases elements obtained by `GetIntArrayElements`. Calling it with a pointer from a
        /// different array breaks the Get/Release pairing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ReleaseIntArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<int> jniArray, JNIPrimitiveArrayElementsPtr<int> arrayElements)
            {
            jniEnv.ReleaseIntArrayElements(jniArray, arrayElements);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static int[] GetIntArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<int> jniArray, int start, int len)
            {
            return jniEnv.GetIntArrayRegion(jniArray, start, len);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void SetIntArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<int> jniArray, int start, int[] valuesToSet)
            {
            jniEnv.SetIntArrayRegion(jniArray, start, valuesToSet);
            }




        /// <summary>
        /// C# `long` and Java long are both signed 64-bit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JniPrimitiveArraySafeHandle<long> NewLongArrayGlobal(JNIEnv jniEnv, int size)
            {
            return jniEnv.NewLongArrayGlobal(size);
            }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JNIPrimitiveArrayElementsPtr<long> GetLongArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<long> jniArray)
            {
            return jniEnv.GetLongArrayElements(jniArray);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ReleaseLongArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<long> jniArray, JNIPrimitiveArrayElementsPtr<long> arrayElements)
            {
            jniEnv.ReleaseLongArrayElements(jniArray, arrayElements);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static long[] GetLongArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<long> jniArray, int start, int len)
            {
            return jniEnv.GetLongArrayRegion(jniArray, start, len);
            }

        /// <summary>
        /// Writes `valuesToSet.Length` longs beginning at `start`; for example, three values at
        /// `start` 5 change indices 5, 6 and 7.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void SetLongArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<long> jniArray, int start, long[] valuesToSet)
            {
            jniEnv.SetLongArrayRegion(jniArray, start, valuesToSet);
            }


        /// <summary>
        /// C# `float` and Java float are both 32-bit IEEE 754, so NaN and infinities have the same
        /// representation on both sides.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JniPrimitiveArraySafeHandle<float> NewFloatArrayGlobal(JNIEnv jniEnv, int size)
            {
            return jniEnv.NewFloatArrayGlobal(size);
            }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JNIPrimitiveArrayElementsPtr<float> GetFloatArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<float> jniArray)
            {
            return jniEnv.GetFloatArrayElements(jniArray);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ReleaseFloatArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<float> jniArray, JNIPrimitiveArrayElementsPtr<float> arrayElements)
            {
            jniEnv.ReleaseFloatArrayElements(jniArray, arrayElements);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static float[] GetFloatArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<float> jniArray, int start, int len)
            {
            return jniEnv.GetFloatArrayRegion(jniArray, start, len);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void SetFloatArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<float> jniArray, int start, float[] valuesToSet)
            {
            jniEnv.SetFloatArrayRegion(jniArray, start, valuesToSet);
            }


        /// <summary>
        /// C# `double` and Java double are both 64-bit IEEE 754.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JniPrimitiveArraySafeHandle<double> NewDoubleArrayGlobal(JNIEnv jniEnv, int size)
            {
            return jniEnv.NewDoubleArrayGlobal(size);
            }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static JNIPrimitiveArrayElementsPtr<double> GetDoubleArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<double> jniArray)
            {
            return jniEnv.GetDoubleArrayElements(jniArray);
            }

        /// <summary>
        /// Closes the Get/Release pair for double arrays in the same way as the other sections.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void ReleaseDoubleArrayElements(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<double> jniArray, JNIPrimitiveArrayElementsPtr<double> arrayElements)
            {
            jniEnv.ReleaseDoubleArrayElements(jniArray, arrayElements);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static double[] GetDoubleArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<double> jniArray, int start, int len)
            {
            return jniEnv.GetDoubleArrayRegion(jniArray, start, len);
            }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void SetDoubleArrayRegion(JNIEnv jniEnv, JniPrimitiveArraySafeHandle<double> jniArray, int start, double[] valuesToSet)
            {
            jniEnv.SetDoubleArrayRegion(jniArray, start, valuesToSet);
            }




        /// <summary>
        /// Maps each managed element type to a bundle of five delegates. They are passed in the
        /// order create, get elements, release elements, get region and set region, matching the
        /// constructor of `PrimitiveArrayJniFunctions&lt;T&gt;`. Eight types are registered: int,
        /// bool, sbyte, char, short, long, float and double. Any other type, such as `byte` or
        /// `ushort`, has no entry, so the indexer throws `KeyNotFoundException` and `TryGetValue`
        /// returns false. Values are typed as `PrimitiveArrayJniFunctionsBase`, so a caller needing
        /// the typed delegates must cast to `PrimitiveArrayJniFunctions&lt;T&gt;` for the same `T`
        /// as the key.
        /// </summary>
        internal static readonly Dictionary<Type, PrimitiveArrayJniFunctionsBase> Table = new Dictionary<Type, PrimitiveArrayJniFunctionsBase>
        {
            {typeof(int), new PrimitiveArrayJniFunctions<int>(
                NewIntArrayGlobal,
                GetIntArrayElements,
                ReleaseIntArrayElements,
                GetIntArrayRegion,
                SetIntArrayRegion)},
            {typeof(bool),new PrimitiveArrayJniFunctions<bool>(
                NewBoolArrayGlobal,
                GetBoolArrayElements,
                ReleaseBoolArrayElements,
                GetBoolArrayRegion,
                SetBoolArrayRegion)},
            {typeof(sbyte),new PrimitiveArrayJniFunctions<sbyte>(
                NewSbyteArrayGlobal,
                GetSbyteArrayElements,
                ReleaseSbyteArrayElements,
                GetSbyteArrayRegion,
                SetSbyteArrayRegion)},
            {typeof(char),new PrimitiveArrayJniFunctions<char>(
                NewCharArrayGlobal,
                GetCharArrayElements,
                ReleaseCharArrayElements,
                GetCharArrayRegion,
                SetCharArrayRegion)},
            {typeof(short),new PrimitiveArrayJniFunctions<short>(
                NewShortArrayGlobal,
                GetShortArrayElements,
                ReleaseShortArrayElements,
                GetShortArrayRegion,
                SetShortArrayRegion)},
            {typeof(long),new PrimitiveArrayJniFunctions<long>(
                NewLongArrayGlobal,
                GetLongArrayElements,
                ReleaseLongArrayElements,
                GetLongArrayRegion,
                SetLongArrayRegion)},
            {typeof(float),new PrimitiveArrayJniFunctions<float>(
                NewFloatArrayGlobal,
                GetFloatArrayElements,
                ReleaseFloatArrayElements,
                GetFloatArrayRegion,
                SetFloatArrayRegion)},
            {typeof(double),new PrimitiveArrayJniFunctions<double>(
                NewDoubleArrayGlobal,
                GetDoubleArrayElements,
                ReleaseDoubleArrayElements,
                GetDoubleArrayRegion,
                SetDoubleArrayRegion)}
        };

    }

}
