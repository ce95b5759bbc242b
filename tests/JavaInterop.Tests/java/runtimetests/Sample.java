package runtimetests;

public class Sample {
    public static int staticCounter = 5;
    public static String staticName = "static";
    public int counter;
    public boolean flag;
    public byte smallNumber;
    public char letter;
    public short shortNumber;
    public long bigNumber;
    public float ratio;
    public double precise;
    public String name = "sample";

    public Sample() { this(0); }
    public Sample(int counter) { this.counter = counter; }

    public static boolean negate(boolean v) { return !v; }
    public static byte incrementByte(byte v) { return (byte) (v + 1); }
    public static char nextChar(char v) { return (char) (v + 1); }
    public static short twiceShort(short v) { return (short) (v * 2); }
    public static int add(int a, int b) { return a + b; }
    public static long multiply(long a, long b) { return a * b; }
    public static float half(float v) { return v / 2; }
    public static double square(double v) { return v * v; }
    public static void setStaticCounter(int v) { staticCounter = v; }
    public static String greet(String who) { return "Hello " + who; }
    public static Object nothing() { return null; }

    public int addToCounter(int v) { counter += v; return counter; }
    public boolean isPositive() { return counter > 0; }
    public byte counterAsByte() { return (byte) counter; }
    public char counterAsChar() { return (char) ('a' + counter); }
    public short counterAsShort() { return (short) counter; }
    public long counterAsLong() { return counter * 10_000_000_000L; }
    public float counterAsFloat() { return counter / 4f; }
    public double counterAsDouble() { return counter / 8.0; }
    public void reset() { counter = 0; }
    public int describe() { return 1; }

    public static void fail(String message) { throw new IllegalStateException(message); }

    public static Boolean boxedBoolean(boolean v) { return new Boolean(!v); }
    public static Byte boxedByte(byte v) { return new Byte((byte) (v + 1)); }
    public static Character boxedCharacter(char v) { return new Character((char) (v + 1)); }
    public static Double boxedDouble(double v) { return new Double(v * 2); }
    public static Float boxedFloat(float v) { return new Float(v * 2); }
    public static Integer boxedInteger(int v) { return new Integer(v * 1000); }
    public static Long boxedLong(long v) { return new Long(v * 1000); }
    public static Short boxedShort(short v) { return new Short((short) (v * 10)); }

    public static class Derived extends Sample {
        @Override public int describe() { return 2; }
    }
}
