/*
 * Gives a raw pointer to a span's first argument without pinning it, so the span's memory must not
 * move.
 */
using System.Runtime.CompilerServices;
using JavaInterop.JNI.JNITypes;
namespace JavaInterop.JNI.Extensions;

internal static class SpanJniValueExtensions
{
    public unsafe static JniValue* ToArgPointer(this Span<JniValue> args)
    {
        return (JniValue*)Unsafe.AsPointer(ref args.GetPinnableReference());
    }
}
