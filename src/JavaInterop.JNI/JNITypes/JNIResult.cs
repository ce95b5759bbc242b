namespace JavaInterop.JNI.JNITypes;

// https://docs.oracle.com/en/java/javase/14/docs/specs/jni/functions.html#return-codes
internal enum JNIResult
{
    /// <summary>
    /// Values must match the native JNI return codes; ThrowOnError treats anything but JNI_OK as
    /// failure.
    /// </summary>
    JNI_OK = 0,                     // success
    JNI_ERR = -1,                   // unknow error
    JNI_EDETACHED = -2,             // thread detached from the VM
    JNI_EVERSION = -3,              // JNI version error
    JNI_ENOMEM = -4,                // not enough memory
    JNI_EEXIST = -5,                // VM already created
    JNI_EINVAL = -6                 // invalid arguments
}
