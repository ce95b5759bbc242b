using JavaInterop.Common.Attributes;
using JavaInterop.JNI.InvocationAPI;

// Starts a JVM in this process and lets Java compute on the command-line arguments.
JavaVM.Create(createVerbose: false);

var text = string.Join(" ", args);
Console.WriteLine($"Java {JavaVM.JavaVersion}");
Console.WriteLine($"upper case: {TextToolsProxy.Upper(text)}");
Console.WriteLine($"words: {TextToolsProxy.CountWords(text)}");

var letters = AccumulatorProxy.Create(0);
foreach (var word in args)
{
    letters.Add(word.Length);
}
Console.WriteLine($"letters: {letters.Add(0)}");

// A static proxy: the generator writes the bodies that call example.TextTools.
[JavaClassProxy("example.TextTools")]
static partial class TextToolsProxy
{
    [JavaImport] public static partial string? Upper(string? text);
    [JavaImport] public static partial int CountWords(string? text);
}

// An instance proxy: Create calls the Java constructor, Add the Java instance method.
[JavaClassProxy("example.Accumulator")]
partial class AccumulatorProxy
{
    [JavaImportCtor] public static partial AccumulatorProxy Create(long start);
    [JavaImport] public partial long Add(int value);
}
