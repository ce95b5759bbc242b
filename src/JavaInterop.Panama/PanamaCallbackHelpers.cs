/*
 * Asks a Java helper class to build a Panama upcall stub for a named Java method, and wraps the
 * returned native address in a PanamaStub. The static constructor throws unless the JavaVM was
 * created with Panama enabled. It also chooses the helper class by Java major version.
 */
using System;
using System.ComponentModel;
using JavaInterop.Common.Exceptions;
using JavaInterop.JNI.InvocationAPI;
using JavaInterop.JNI.Java;
using JavaInterop.JNI.Java.Proxies;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.JNITypes;

namespace JavaInterop.Panama;

[EditorBrowsable(EditorBrowsableState.Never)]
public static class PanamaCallbackHelpers {
	static JniStaticMethod jni_buildPanamaStub;

	static JavaType _panamaCallbackHelpersType;

    static PanamaCallbackHelpers () {
		if (!JavaVM.PanamaEnabled)
			throw new JavaInteropException ("Panama not enabled. To use Panama, create JavaVM with panamaEnabled:true");
		Console.WriteLine ($"PanamaCallbackHelpers: Java {JavaVM.JavaVersion}");
		// Java 20 uses its own helper class; every other major version uses panama/PanamaUpcall.
		_panamaCallbackHelpersType = new JavaType (JavaVM.JavaVersion.Major == 20 ? "panama/PanamaUpcallJava20" : "panama/PanamaUpcall");
	}

	[EditorBrowsable (EditorBrowsableState.Never)]
	public static PanamaStub BuildPanamaStub (string containingJavaTypeName, string methodName, string methodSignature)
	{
		// The method ID is looked up on the first call, cached in the static field and reused
		// after that.
		if (jni_buildPanamaStub.IsDefault)
			jni_buildPanamaStub = _panamaCallbackHelpersType.GetStaticMethodID("buildPanamaStub", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)J");
		using JavaLangStringProxy containingJavaTypeNameString = new (containingJavaTypeName), methodNameString = new (methodName), methodSignatureString = new (methodSignature);
		var containingJavaTypeNameValue = JavaProxyBase.ProxyToJniValue(containingJavaTypeNameString);
		var methodNameValue = JavaProxyBase.ProxyToJniValue(methodNameString);
		var methodSignatureValue = JavaProxyBase.ProxyToJniValue(methodSignatureString);
		JniValue[] @__arguments = [containingJavaTypeNameValue, methodNameValue, methodSignatureValue];
		return new PanamaStub (_panamaCallbackHelpersType.CallStaticLongMethod (jni_buildPanamaStub, @__arguments));
	}
}
