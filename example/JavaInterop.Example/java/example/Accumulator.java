package example;

public class Accumulator {
    private long total;
    public Accumulator(long start) { total = start; }
    public long add(int value) { total += value; return total; }
}
