package panama;

import java.lang.foreign.Arena;
import java.lang.foreign.FunctionDescriptor;
import java.lang.foreign.Linker;
import java.lang.foreign.MemoryLayout;
import java.lang.foreign.MemorySegment;
import java.lang.foreign.ValueLayout;
import java.lang.invoke.MethodHandle;
import java.lang.invoke.MethodHandles;
import java.lang.invoke.MethodType;
import java.nio.charset.StandardCharsets;

/**
 * Builds Panama upcall stubs for JavaInterop.Panama (Java 21 and newer): native functions that run a static Java method.
 * A String crosses the stub as the address of an 8-byte length followed by its UTF-16LE bytes (C#'s PanamaString);
 * a returned String is allocated with malloc, so that C# frees it with Marshal.FreeHGlobal.
 */
public final class PanamaUpcall {
    private static final Linker LINKER = Linker.nativeLinker();
    private static final MethodHandle MALLOC = LINKER.downcallHandle(
            LINKER.defaultLookup().find("malloc").orElseThrow(),
            FunctionDescriptor.of(ValueLayout.ADDRESS, ValueLayout.JAVA_LONG));
    private static final MethodHandle TO_JAVA_STRING;
    private static final MethodHandle TO_PANAMA_STRING;

    static {
        try {
            MethodHandles.Lookup lookup = MethodHandles.lookup();
            TO_JAVA_STRING = lookup.findStatic(PanamaUpcall.class, "toJavaString", MethodType.methodType(String.class, MemorySegment.class));
            TO_PANAMA_STRING = lookup.findStatic(PanamaUpcall.class, "toPanamaString", MethodType.methodType(MemorySegment.class, String.class));
        } catch (ReflectiveOperationException e) {
            throw new ExceptionInInitializerError(e);
        }
    }

    private PanamaUpcall() { }

    /** Returns the address of a stub, living for the rest of the process, that calls the static method of the class. */
    public static long buildPanamaStub(String containingJavaTypeName, String methodName, String methodSignature) throws ReflectiveOperationException {
        Class<?> type = Class.forName(containingJavaTypeName, true, ClassLoader.getSystemClassLoader());
        MethodType methodType = MethodType.fromMethodDescriptorString(methodSignature, type.getClassLoader());
        MethodHandle target = MethodHandles.publicLookup().findStatic(type, methodName, methodType);

        MemoryLayout[] parameterLayouts = new MemoryLayout[methodType.parameterCount()];
        for (int i = 0; i < parameterLayouts.length; i++) {
            parameterLayouts[i] = layoutOf(methodType.parameterType(i));
            if (methodType.parameterType(i) == String.class) {
                target = MethodHandles.filterArguments(target, i, TO_JAVA_STRING);
            }
        }
        if (methodType.returnType() == String.class) {
            target = MethodHandles.filterReturnValue(target, TO_PANAMA_STRING);
        }
        FunctionDescriptor descriptor = methodType.returnType() == void.class
                ? FunctionDescriptor.ofVoid(parameterLayouts)
                : FunctionDescriptor.of(layoutOf(methodType.returnType()), parameterLayouts);

        return LINKER.upcallStub(target, descriptor, Arena.global()).address();
    }

    private static MemoryLayout layoutOf(Class<?> type) {
        if (type == byte.class) return ValueLayout.JAVA_BYTE;
        if (type == short.class) return ValueLayout.JAVA_SHORT;
        if (type == int.class) return ValueLayout.JAVA_INT;
        if (type == long.class) return ValueLayout.JAVA_LONG;
        if (type == float.class) return ValueLayout.JAVA_FLOAT;
        if (type == double.class) return ValueLayout.JAVA_DOUBLE;
        if (type == String.class) return ValueLayout.ADDRESS;
        throw new IllegalArgumentException("Type " + type.getName() + " cannot cross a Panama upcall stub.");
    }

    private static String toJavaString(MemorySegment panamaString) {
        if (panamaString.address() == 0) {
            return null;
        }
        long length = panamaString.reinterpret(Long.BYTES).get(ValueLayout.JAVA_LONG_UNALIGNED, 0);
        byte[] bytes = panamaString.reinterpret(Long.BYTES + length).asSlice(Long.BYTES, length).toArray(ValueLayout.JAVA_BYTE);
        return new String(bytes, StandardCharsets.UTF_16LE);
    }

    private static MemorySegment toPanamaString(String value) throws Throwable {
        if (value == null) {
            return MemorySegment.NULL;
        }
        byte[] bytes = value.getBytes(StandardCharsets.UTF_16LE);
        MemorySegment panamaString = ((MemorySegment) MALLOC.invokeExact((long) (Long.BYTES + bytes.length))).reinterpret(Long.BYTES + bytes.length);
        panamaString.set(ValueLayout.JAVA_LONG_UNALIGNED, 0, bytes.length);
        MemorySegment.copy(bytes, 0, panamaString, ValueLayout.JAVA_BYTE, Long.BYTES, bytes.length);
        return panamaString;
    }
}
