package javainterop.tests;

public class Calculator {
    public static int add(int a, int b) { return a + b; }
    public static long add(long a, long b) { return a + b + 1_000_000_000_000L; }
    public static boolean negate(boolean v) { return !v; }
    public static char next(char v) { return (char) (v + 1); }
    public static byte increment(byte v) { return (byte) (v + 1); }
    public static short twice(short v) { return (short) (v * 2); }
    public static float half(float v) { return v / 2; }
    public static double square(double v) { return v * v; }
    public static String concat(String a, String b) { return a == null ? null : a + b; }
    public static String upper(String s) { return s.toUpperCase(); }
    public static Object same(Object o) { return o; }
    public static int valueOf(Counter counter) { return counter.get(); }
    public static Counter counterOf(int start) { return new Counter(start, "from java"); }
    public static int[] reverse(int[] values) {
        int[] result = new int[values.length];
        for (int i = 0; i < values.length; i++) result[i] = values[values.length - 1 - i];
        return result;
    }
    public static String[] split(String text) { return text.split(" "); }
    public static int sum(Counter[] counters) {
        int total = 0;
        for (Counter counter : counters) total += counter.get();
        return total;
    }
    public static Shape shape(String kind) { return kind.equals("square") ? new Square(3) : new Circle(1); }
    public static void fail(String message) { throw new UnsupportedOperationException(message); }
}
