package javainterop.tests;

public class Counter {
    protected int value;
    protected String name;

    public Counter() { }
    public Counter(int start, String name) { value = start; this.name = name; }

    public int increment(int by) { value += by; return value; }
    public int get() { return value; }
    public String getName() { return name; }
}
