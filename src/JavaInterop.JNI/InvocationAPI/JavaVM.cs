using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Text;
using JavaInterop.JNI.Exceptions;
using JavaInterop.JNI.Extensions;
using JavaInterop.JNI.JNIFunctions;
using JavaInterop.JNI.JNITypes;
using UnmanagedThreadUtils;
namespace JavaInterop.JNI.InvocationAPI;

/// <summary>
/// Class managing lifetime of a single instance of Java virtual machine.
/// </summary>
public static partial class JavaVM
{
    private const string _javaHomeEnvVarName = "JAVA_HOME";
    private const string _serverDirName = "server";
    private const string _pathEnvVarName = "PATH";
    private const string _javaClassPathOption = "-Djava.class.path";
    private const string _binFolderName = "bin";
    private const string _versionOption = "-version";
    private const string _jniCheckedOption = "-Xcheck:jni";
    private const string _enablePreviewOption = "--enable-preview";
    private const string _enableNativeAccessOption = "--enable-native-access=ALL-UNNAMED";
    /// <summary>
    /// Gets a value indicating whether JVM is up and running
    /// </summary>
    private static bool _created = false;
    /// <summary>
    /// Gets a value indicating whether panama use is enabled
    /// </summary>
    private static bool _panamaEnabled = true;
    /// <summary>
    /// Gets a value indicating whether panama use is enabled
    /// </summary>
    public static bool PanamaEnabled => _panamaEnabled;
    /// <summary>
    /// Gets a version of currently used Java runtime as returned by java --version.
    /// </summary>
    public static Version JavaVersion { get; private set; } = null;
    /// <summary>
    /// Held in a static field so the delegate stays reachable while native code keeps its function
    /// pointer.
    /// </summary>
    private static readonly UnmanagedThread.ThreadExitCallback DetachCurrentThreadExitThreadDelegate = DetachCurrentThread;
    /// <summary>
    /// Static initializers run in text order, so the delegate above must be declared first;
    /// otherwise a null delegate reaches GetFunctionPointerForDelegate.
    /// </summary>
    private static readonly int _exitThreadCallbackId = UnmanagedThread.SetThreadExitCallback(Marshal.GetFunctionPointerForDelegate(DetachCurrentThreadExitThreadDelegate));
    /// <summary>
    /// Runs once per thread on the first read of Value. It registers the exit callback, so the
    /// thread is detached when it ends, and then attaches the thread. Thread pool threads attach as
    /// daemons, which do not keep the VM alive at shutdown.
    /// </summary>
    static ThreadLocal<JNIEnv> _currentThreadJniEnv = new ThreadLocal<JNIEnv>(() =>
    {
        // register thread exit event
        UnmanagedThread.EnableCurrentThreadExitEvent(_exitThreadCallbackId, new IntPtr(42));
        if (Thread.CurrentThread.IsThreadPoolThread)
        {
            return AttachCurrentThreadAsDaemon();
        }
        return AttachCurrentThread();
    });
    /// <summary>
    /// Gets reference to current thread as a JniEnv struct. Each of thread created from C# is automatically attached to JVM.
    /// </summary>
    /// <remarks>If <see cref="Create"/> was not called yet, throws exception.</remarks>
    internal static JNIEnv CurrentThreadJniEnv
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            // Checked before reading the ThreadLocal so no thread tries to attach before the VM
            // exists.
            if (_created == false)
            {
                throw new JavaVMException("Call JavaVM.Create() before invoking any Java interop methods.");
            }
            return _currentThreadJniEnv.Value ?? throw new JavaVMException("Failed to initialize JNIEnv pointer.");
        }
        // Create uses this for the creating thread. Setting Value bypasses the factory, so that
        // thread registers no exit callback and is not detached by it.
        private set => _currentThreadJniEnv.Value = value;
    }
    /// <summary>
    /// Creates Java virtual machine instance and register all native methods in desired class to that JVM. Must be called before any Java interop methods.
    /// </summary>
    ///<param name="javaClassPaths">Path to folder with compiled java classes.</param>
    ///<param name="pathToJavaHome">Path to directory with JDK (if JAVA_HOME is not set or if we want to use different version fo local java).</param>
    ///<param name="jvmOptions">Additional java options to be passed to JVM.</param>
    ///<param name="enablePanama">Enables use of panama Java module. Requires Java 20 or newer, and disables many internal optimizations so should 
    ///be only disabled only on Java projects which do not have a C# proxy.</param>
    ///<param name="createVerbose">Writes info about JVM creation to console.</param>
    /// <remarks>One Java virtual machine instance can be created per the lifetime of a process due to JNI limitation. 
    /// In order to be able to run again, the process must be stopped.</remarks>
    ///<exception cref="JavaVMException">Thrown when calling when JVM creation failed or had already been created in this process, when call to java binary fails or 
    ///it was not possible to determine path to JVM dynamic library because of one the following reasons: </exception>
    ///<exception cref="InteropException">Thrown when throwable is returned by JNI method.</exception>
    public static unsafe void Create(string[]? javaClassPaths = null, string? pathToJavaHome = null, string[]? jvmOptions = null, bool enablePanama = false, bool createVerbose = true)
    {
        // _created is set last, so a Create that throws midway may be retried; after one success
        // every further call throws.
        if (_created == false)
        {
            javaClassPaths = javaClassPaths ?? [];
            jvmOptions = jvmOptions ?? [];
            _panamaEnabled = enablePanama;
            // PATH is edited before the first call into the jvm library so the loader can find it
            // and its dependencies. Each call prepends, so PATH ends up starting with the library
            // dir, then the java bin dir, then JavaHome.
            var paths = ResolvePathToJava(pathToJavaHome);
            AddEnvironmentPath(paths.JavaHome);
            AddEnvironmentPath(Path.GetDirectoryName(paths.PathToJavaExecutable)!);
            AddEnvironmentPath(paths.PathToJvmLibraryDir);
            // Forces the library to load now, turning a wrong-architecture image into a
            // JavaVMException.
            LoadJvmLibrary();
            // Null or empty class path entries are rejected, whereas empty JVM options are dropped
            // later without error.
            if (javaClassPaths.Where(s => !string.IsNullOrEmpty(s)).ToArray().Length != javaClassPaths.Length)
            {
                throw new ArgumentException("Empty string is not considered a valid class path.");
            }
            // The application base directory always comes first. Example on Linux: base "/app/"
            // with paths ["a", "b"] gives "-Djava.class.path=/app/:a:b".
            string classpath = $"{_javaClassPathOption}={AppContext.BaseDirectory}";
            if (javaClassPaths.Length != 0)
            {
                string classPathsString = string.Join(OsHelper.JavaClassPathSeparator, javaClassPaths!);
                classpath = $"{classpath}{OsHelper.JavaClassPathSeparator}{classPathsString}";
            }
            // Must run before CreateJavaVM, which chooses the Panama options from the major
            // version.
            JavaVersion = GetJavaVersion(paths.PathToJavaExecutable);
            if (createVerbose)
            {
                Console.WriteLine($"Class path: {classpath}");
                Console.WriteLine($"Using java version {JavaVersion}");
            }
            if (_panamaEnabled && !JavaVersionSupportsPanama())
            {
                throw new JavaVMException($"Trying to create JavaVM with enablePanama set to true, but panama is not supported for Java version {JavaVersion}. " +
                    $"Panama is only supported with Java version 20 and higher.");
            }
            CreateJavaVM(out _javaVMnative, out var jniEnvNative, classpath, jvmOptions);
            // The function table is copied once; attach and detach read this copy.
            _invocationFunctions = *_javaVMnative->functions;
            // Stores the creating thread's JNIEnv before _created is set, so CurrentThreadJniEnv
            // does not run the attaching factory on this thread.
            CurrentThreadJniEnv = new JNIEnv(jniEnvNative);
            _created = true;
            return;
        }
        throw new JavaVMException("At most one JVM instance can be created per the lifetime of the process (JNI limitation).");
    }
    private static unsafe void LoadJvmLibrary()
    {
        // The call only serves to load the library; its result and the filled arguments are not
        // used.
        JavaVMInitArgsNative native = new();
        try
        {
            Dll.JNI_GetDefaultJavaVMInitArgs(&native);

        }
        catch (BadImageFormatException ex)
        {
            throw new JavaVMException($"Failed to load JVM library: ", ex);
        }
    }
    private static PathsToJava ResolvePathToJava(string? pathToJavaHome)
    {
        // An explicit Java home is accepted on Windows only.
        if (pathToJavaHome != null && !OsHelper.IsWindows)
        {
            throw new JavaVMException("Specifying JAVA_HOME by JavaVM.Create method parameter is only supported on Windows. On Linux, set JAVA_HOME environment variable and LD_LIBRARY_PATH");
        }
        var paths = new PathsToJava();
        // The parameter takes precedence over the JAVA_HOME environment variable.
        paths.JavaHome = pathToJavaHome ?? Environment.GetEnvironmentVariable(_javaHomeEnvVarName) ??
            throw new JavaVMException("When path to jvm library is not specified explicitly, JAVA_HOME environment variable must be set to allow JNI to locate Java.");
        paths.PathToJavaExecutable = Path.Combine(paths.JavaHome, _binFolderName, OsHelper.JavaExecutableName);
        var javaLibraryLocation = OsHelper.JavaLibraryLocation;
        var serverJvmPath = Path.Combine(paths.JavaHome, javaLibraryLocation, _serverDirName);
        // Prefers <home>/bin/server/jvm.dll on Windows or <home>/lib/server/libjvm.so elsewhere;
        // otherwise takes the first match of a depth-first search under JavaHome.
        if (File.Exists(Path.Combine(serverJvmPath, OsHelper.JvmLibName)))
        {
            paths.PathToJvmLibraryDir = serverJvmPath;

        }
        else
        {
            string? path = FindFileInDirectory(paths.JavaHome, OsHelper.JvmLibName);
            if (path != null)
            {
                paths.PathToJvmLibraryDir = Path.GetDirectoryName(path) ?? throw new JavaVMException($"Failed to look up {OsHelper.JvmLibName}. {path} lacks directory name.");
            }
            else
            {
                throw new JavaVMException($"Failed to look up {OsHelper.JvmLibName} in subtree of {paths.JavaHome}.");
            }
        }
        return paths;
    }
    private static void AddEnvironmentPath(string jvm)
    {
        string pathEnv = Environment.GetEnvironmentVariable(_pathEnvVarName) ?? string.Empty;
        // Skipped only when PATH already begins with this text; a directory that appears later in
        // PATH is added again at the front.
        if (!pathEnv.StartsWith(jvm))
        {
            pathEnv = jvm + Path.PathSeparator.ToString() + pathEnv;
            Environment.SetEnvironmentVariable(_pathEnvVarName, pathEnv);
        }
    }
    ///<exception cref="JavaVMException">Thrown when call to java binary fails or version output could be determined due to one of the following reasons: </exception>
    private static Version GetJavaVersion(string pathToJavaExecutable)
    {
        using Process myProcess = new()
        {
            StartInfo =
            {
                FileName = pathToJavaExecutable,
                Arguments = _versionOption,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            }
        };
        // java -version commonly writes to stderr, so both streams are read and stdout lines are
        // searched first.
        myProcess.Start();
        string output = myProcess.StandardOutput.ReadToEnd();
        string err = myProcess.StandardError.ReadToEnd();
        myProcess.WaitForExit();
        var parts = output.Split('\n').Concat(err.Split('\n')).ToList();
        string? versionString = null;
        foreach (var part in parts)
        {
            // Only the first line containing "version" is examined, even when no token follows the
            // word.
            if (part.Contains("version"))
            {
                var words = part.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                for (int i = 0; i < words.Length; i++)
                {
                    if (String.Equals(words[i], "version", StringComparison.OrdinalIgnoreCase) && i + 1 < words.Length)
                    {
                        versionString = words[i + 1];
                        break;
                    }
                }
                break;
            }
        }
        if (versionString != null)
        {
            // Drops an update suffix: "\"1.8.0_292\"" becomes "\"1.8.0" and, after the quote
            // trimming below, 1.8.0 with Major 1.
            int index = versionString.LastIndexOf('_');
            if (index != -1)
            {
                versionString = versionString.Substring(0, index);
            }
            // Version.TryParse needs at least two components, hence ".0"; quotes are trimmed
            // first, so "\"25\"" becomes "25.0".
            if (!versionString.Contains('.'))
            {
                versionString = versionString.Trim('"') + ".0"; // a JDK's first release prints a bare major: "25"
            }
        }
        // A null versionString fails TryParse and falls through to the throw.
        if (Version.TryParse(versionString?.Trim('"'), out var version))
        {
            return version;
        }
        throw new JavaVMException($"Failed to determine a version of Java located at {pathToJavaExecutable}. Java -version outputs: {err} {output}.");
    }
    /// <summary>
    /// Returns a value indicating whether a Java version currently used supports panama features.
    /// </summary>
    public static bool JavaVersionSupportsPanama() =>
               JavaVersion.Major >= 20;
    /// <summary>
    /// Finds a file in directory and its subdirectories.
    /// </summary>
    /// <param name="directoryPath">Path from which the search should start.</param>
    /// <param name="fileName">Name of the file.</param>
    /// <returns>Path to the file if it is found. Null otherwise</returns>
    private static string? FindFileInDirectory(string directoryPath, string fileName)
    {
        //let's search in directory itself first
        foreach (var filePath in Directory.GetFiles(directoryPath))
        {
            string foundFileName = Path.GetFileName(filePath);
            if (foundFileName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
            {
                return filePath;
            }
        }
        //now search in subdirectories
        foreach (var subdirectoryPath in Directory.GetDirectories(directoryPath))
        {
            string? filePath = FindFileInDirectory(subdirectoryPath, fileName);
            if (filePath != null)
            {
                return filePath;
            }
        }
        return null;
    }

    ///<exception cref="JavaVMException">Thrown when creation of JVM instance failed.</exception>
    ///<exception cref="InteropException">Thrown when throwable is returned by JNI method.</exception>
    private static unsafe void CreateJavaVM(out JavaVMNative* jvmNative, out JNIEnv.JNIEnvNative* jniEnvNative, string classPath, string[] jvmOptions)
    {
        // The class path option is always the first option.
        var optionsList = new List<string>()
        {
            classPath
        };
        if (_panamaEnabled)
        {
            // Majors 20 and 21 also get --enable-preview; later majors get only the native access
            // flag.
            if (JavaVersion.Major == 20 || JavaVersion.Major == 21)
            {
                optionsList.Add(_enablePreviewOption);
            }
            optionsList.Add(_enableNativeAccessOption);
        }
        // Caller options follow the built-in ones; null or empty ones are dropped.
        optionsList.AddRange(jvmOptions.Where(o => !string.IsNullOrEmpty(o)));
        // Lives on this stack frame, which is enough because the VM reads the options during
        // JNI_CreateJavaVM.
        var options = stackalloc JavaVMOptionNative[optionsList.Count];
        JavaVMInitArgsNative initArgs = new();
        initArgs.version = (int)JNIVersion.JNI_VERSION_1_8;
        initArgs.options = options;
        initArgs.nOptions = optionsList.Count;
        // With this flag, unknown options that start with "-X" or "_" are skipped instead of
        // failing creation; other unknown options still fail.
        initArgs.ignoreUnrecognized = (byte)JNIBool.JNI_TRUE;
        IntPtr[] pointers = new IntPtr[optionsList.Count];
        for (int i = 0; i < optionsList.Count; i++)
        {
            string str = optionsList[i];
            // The ANSI buffer is then overwritten as ASCII, one byte per char, so bytesWritten
            // equals str.Length and the NUL goes right after it. Example: "-Xmx1g" fills bytes 0-5
            // and byte 6 is 0. Characters outside ASCII are written as '?'.
            pointers[i] = Marshal.StringToHGlobalAnsi(str);
            byte* typedPtr = (byte*)(pointers[i]);
            int bytesWritten = Encoding.ASCII.GetBytes(str, new Span<byte>(typedPtr, str.Length + 1));
            typedPtr[bytesWritten] = 0;
            initArgs.options[i].optionString = pointers[i];
            initArgs.options[i].extraInfo = 0;
        }
        // The strings are freed before the result is checked, so a failed creation does not leak
        // them.
        var result = Dll.JNI_CreateJavaVM(out jvmNative, out jniEnvNative, &initArgs);
        for(int i = 0; i < pointers.Length; i++)
        {
            Marshal.FreeHGlobal(pointers[i]);
        }
        result.ThrowOnError();
    }
    /// <summary>
    /// The overload picked for the thread exit delegate; the data argument is not used.
    /// </summary>
    private static void DetachCurrentThread(nint data)
    {
        DetachCurrentThread();
    }
    /// <summary>
    /// Path relevant paths to java folders
    /// </summary>
    private struct PathsToJava
    {
        public string JavaHome;
        public string PathToJvmLibraryDir;
        public string PathToJavaExecutable;
    }

    internal static partial class Dll
    {
        public const string PlaceHolderLibraryName = "jvm";
        public const string WindowsAssemblyName = "jvm";
        public const string LinuxAssemblyName = "jvm";

        /// <summary>
        /// Runs before the first LibraryImport call into Dll. The resolver covers every import in
        /// this assembly, and only one resolver can be set per assembly.
        /// </summary>
        static Dll()
        {
            NativeLibrary.SetDllImportResolver(Assembly.GetExecutingAssembly(), DllImportResolver);
        }

        private static IntPtr DllImportResolver(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
        {
            // On failure result stays zero, which makes the runtime fall back to its default
            // probing.
            NativeLibrary.TryLoad(GetLibraryName(libraryName), assembly, searchPath, out IntPtr result);
            return result;
        }

        private static string GetLibraryName(string libraryName)
        {
            if (libraryName == PlaceHolderLibraryName)
            {
                // Both names are "jvm"; the runtime adds the platform prefix and suffix, for
                // example libjvm.so on Linux.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    return WindowsAssemblyName;
                }
                return LinuxAssemblyName;
            }
            return libraryName;
        }

        ///<summary>Gets default JVM initialization arguments from shared JVM library</summary>
        ///<exception cref="BadImageFormatException">Thrown when JavaVM library could not be loaded.</exception>
        [LibraryImport("jvm")]
        internal static unsafe partial JNIResult JNI_GetDefaultJavaVMInitArgs(JavaVMInitArgsNative* args);

        /// <summary>
        /// Creates java virtual machine
        /// </summary>
        /// <param name="vm">Returns location of VM instance created</param>
        /// <param name="penv">Returns location of JNIEnv instance related to thread from which method was called</param>
        /// <param name="args">Initialization arguments</param>
        [LibraryImport("jvm")]
        internal unsafe static partial JNIResult JNI_CreateJavaVM(out JavaVMNative* vm, out JNIEnv.JNIEnvNative* penv, JavaVMInitArgsNative* args);

        /// <summary>
        /// Retrieves all Java VMs that have been created
        /// </summary>
        /// <param name="pvm">Location where VM pointer of first VM instance is returned</param>
        /// <param name="size">Maximum size of array pvm</param>
        /// <param name="size2">Location where total number of VM instances are returned</param>
        [LibraryImport("jvm")]
        internal unsafe static partial JNIResult JNI_GetCreatedJavaVMs(out nint pvm, int size, out int size2);
    }
    internal static class OsHelper
    {
        internal static bool IsWindows { get; } = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        internal static bool IsLinux { get; } = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
        internal static bool IsMacOs { get; } = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
        internal static string JavaLibraryLocation { get; } = IsWindows ? "bin" : "lib";
        internal static char JavaClassPathSeparator { get; } = IsWindows ? ';' : ':';
        internal static string JavaExecutableName { get; } = IsWindows ? "java.exe" : "java";
        internal static string JvmLibName { get; } = IsWindows ? "jvm.dll" : "libjvm.so";
    }
}
