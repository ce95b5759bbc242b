package javainterop.tests;

public class BigCounter extends Counter {
    public BigCounter(int start) { super(start, "big"); }
    public long doubled() { return value * 2L; }
}
