package example;

public class TextTools {
    public static String upper(String text) { return text.toUpperCase(); }
    public static int countWords(String text) { return text.isBlank() ? 0 : text.trim().split("\\s+").length; }
}
