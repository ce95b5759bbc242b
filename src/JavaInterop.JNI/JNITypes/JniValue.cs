/*
 * Models the JNI jvalue union as an 8-byte struct whose fields all start at offset 0, so one value
 * can be read as a boolean, byte, char, short, int, long, float, double or typed local reference.
 * Each constructor zeroes every other member first and writes its argument last, so bytes the
 * argument does not cover stay 0. Reading a member other than the one written reinterprets the
 * same bytes rather than converting the value. Null is the all-zero value, and IsDefault tests for
 * it through _double.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace JavaInterop.JNI.JNITypes
{
    // An copy of a variant type, never requires deletion.
    // DO NOT CHANGE THE LAYOUT OF THIS TYPE. IT IS USED IN JNI OPERATIONS.
    // THE ONLY ALLOWABLE OPERATIONS FOR THIS TYPE ARE: sizeof, assignment, pass by value, and pass by reference.
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct JniValue
    {
        /// <summary>
        /// default zeroes all eight bytes, so _object, _string and _exception all read as zero
        /// handles.
        /// </summary>
        public static JniValue Null => default;

        /// <summary>
        /// Reads the eight bytes as a double, so all-zero bits report true, and new JniValue(-0.0),
        /// with only the sign bit set, also reports true because -0.0 == 0.
        /// </summary>
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _double == 0;
        }

        /// <summary>
        /// Zeroing the 8-byte _long and _double clears the whole union; the argument is stored last
        /// because any overlapping zero write after it would overwrite its bytes.
        /// </summary>
        public JniValue(bool value)
        {
            _byte = 0;
            _char = '\0';
            _short = 0;
            _int = 0;
            _long = 0;
            _float = 0;
            _double = 0;
            _object = default;
            _exception = default;
            _string = default;

            // new JniValue(true) leaves byte 0 as 1 and bytes 1 to 7 as 0; false leaves all eight
            // bytes 0.
            _bool = value ? (byte)1 : (byte)0;
        }

        public JniValue(byte value)
        {
            _bool = 0;
            _char = '\0';
            _short = 0;
            _int = 0;
            _long = 0;
            _float = 0;
            _double = 0;
            _object = default;
            _exception = default;
            _string = default;

            _byte = value;
        }

        public JniValue(char value)
        {
            _bool = 0;
            _byte = 0;
            _short = 0;
            _int = 0;
            _long = 0;
            _float = 0;
            _double = 0;
            _object = default;
            _exception = default;
            _string = default;

            _char = value;
        }

        public JniValue(short value)
        {
            _bool = 0;
            _byte = 0;
            _char = '\0';
            _int = 0;
            _long = 0;
            _float = 0;
            _double = 0;
            _object = default;
            _exception = default;
            _string = default;

            _short = value;
        }

        public JniValue(int value)
        {
            _bool = 0;
            _byte = 0;
            _char = '\0';
            _short = 0;
            _long = 0;
            _float = 0;
            _double = 0;
            _object = default;
            _exception = default;
            _string = default;

            _int = value;
        }

        public JniValue(long value)
        {
            _bool = 0;
            _byte = 0;
            _char = '\0';
            _short = 0;
            _int = 0;
            _float = 0;
            _double = 0;
            _object = default;
            _exception = default;
            _string = default;

            _long = value;
        }

        /// <summary>
        /// A float fills only the first four bytes, so _int afterwards holds the float's bit
        /// pattern, not its numeric value, and the upper four bytes stay 0.
        /// </summary>
        public JniValue(float value)
        {
            _bool = 0;
            _byte = 0;
            _char = '\0';
            _short = 0;
            _int = 0;
            _long = 0;
            _double = 0;
            _object = default;
            _exception = default;
            _string = default;

            _float = value;
        }

        public JniValue(double value)
        {
            _bool = 0;
            _byte = 0;
            _char = '\0';
            _short = 0;
            _int = 0;
            _long = 0;
            _float = 0;
            _object = default;
            _exception = default;
            _string = default;

            _double = value;
        }

        /// <summary>
        /// The handle lands in the same bytes that _object and _exception read, so _object
        /// afterwards yields a JniObjectLocalRef with this handle.
        /// </summary>
        internal JniValue(JniStringLocalRef value)
        {
            _bool = 0;
            _byte = 0;
            _char = '\0';
            _short = 0;
            _int = 0;
            _long = 0;
            _float = 0;
            _double = 0;
            _object = default;
            _exception = default;

            _string = value;
        }

        internal JniValue(JniObjectLocalRef jniObject)
        {
            _bool = 0;
            _byte = 0;
            _char = '\0';
            _short = 0;
            _int = 0;
            _long = 0;
            _float = 0;
            _double = 0;
            _exception = default;
            _string = default;

            _object = jniObject;
        }

        [FieldOffset(0)] public byte _bool;      // union field 'z'
        [FieldOffset(0)] public byte _byte;      // union field 'b'
        [FieldOffset(0)] public char _char;      // union field 'c'
        [FieldOffset(0)] public short _short;    // union field 's'
        [FieldOffset(0)] public int _int;        // union field 'i'
        [FieldOffset(0)] public long _long;      // union field 'j'
        [FieldOffset(0)] public float _float;    // union field 'f'
        [FieldOffset(0)] public double _double;  // union field 'd'
        /// <summary>
        /// Each reference field holds one IntPtr, so in a 64-bit process it covers all eight bytes
        /// and in a 32-bit process only the first four.
        /// </summary>
        [FieldOffset(0)] internal JniObjectLocalRef _object;   // union field 'l'
        [FieldOffset(0)] internal JniThrowableLocalRef _exception;
        [FieldOffset(0)] internal JniStringLocalRef _string;
    };
}
