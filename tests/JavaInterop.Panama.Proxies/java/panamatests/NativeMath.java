package panamatests;

public class NativeMath {
    public static int add(int a, int b) { return a + b; }
    public static long multiply(long a, long b) { return a * b; }
    public static double hypot(double a, double b) { return Math.sqrt(a * a + b * b); }
    public static String greet(String who) { return who == null ? "nobody" : "Hello " + who + " ✓"; }
    public static String nothing() { return null; }
    public static int length(String text) { return text.length(); }
    /** Tells how this call came in: through a Panama upcall stub, or through JNI. */
    public static String stackKind() {
        return StackWalker.getInstance(StackWalker.Option.SHOW_HIDDEN_FRAMES)
                .walk(frames -> frames.anyMatch(frame -> frame.getClassName().startsWith("jdk.internal.foreign.abi.")))
                ? "panama" : "jni";
    }
}
