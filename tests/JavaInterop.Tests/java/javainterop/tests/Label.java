package javainterop.tests;

public final class Label {
    private final String text;
    public Label(String text) { this.text = text; }
    public String text() { return "[" + text + "]"; }
}
