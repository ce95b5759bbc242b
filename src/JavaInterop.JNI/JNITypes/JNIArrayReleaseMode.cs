namespace JavaInterop.JNI.JNITypes;
/// <summary>
/// Values are handed to native release calls as the mode, so they must equal the JNI constants.
/// </summary>
internal enum JNIArrayReleaseMode
{
    Copy = 0,               //copy back content and free the elements buffer
    JNI_COMMIT = 1,          //copy back content but do not free the elements buffer
    JNI_ABORT = 2,           //free the buffer without copying back the possible chages
}
