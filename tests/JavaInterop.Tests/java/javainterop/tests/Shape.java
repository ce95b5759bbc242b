package javainterop.tests;

public interface Shape {
    double area();
    String name();
}
