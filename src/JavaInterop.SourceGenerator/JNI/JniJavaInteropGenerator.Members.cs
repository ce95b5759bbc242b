/*
 * Adds the members every class proxy carries: a static Java class handle, and a nullable instance
 * backing field with an Instance property over it. Instance returns the backing field, or throws
 * NullReferenceException while it is still null, so any instance call made before the Java object
 * is attached fails with that message.
 */
using JavaInterop.SourceGenerator.Common;
using JavaInterop.SourceGenerator.Common.Helpers;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using SF = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using SK = Microsoft.CodeAnalysis.CSharp.SyntaxKind;

namespace JavaInterop.SourceGenerator.JNI;

public static partial class JniJavaInteropGenerator
{
    ////  private static readonly global::JavaInterop.JNI.JavaTypes.JavaType _javaType;
    static MemberDeclarationSyntax GenerateJavaTypeField()
        => CodeGenHelpers.GenerateFieldDeclaration(JniNames.Types.JavaType, JniNames.Fields.JavaTypeField, false, SK.PrivateKeyword, SK.StaticKeyword, SK.ReadOnlyKeyword);

    ////  private readonly global::JavaInterop.JNI.Java.JavaTypes.JavaObject? _instance;
    ////  [EditorBrowsable(EditorBrowsableState.Never)]
    ////  public override global::JavaInterop.JNI.Java.JavaTypes.JavaObject Instance => _instance ?? throw new global::System.NullReferenceException("...");
    static MemberDeclarationSyntax[] GenerateJavaObjectProperty()
    {
        var instanceProperty = SF.ParseMemberDeclaration(
            $"public override {JniNames.Types.JavaObject} {JniNames.Fields.Instance} => {JniNames.Fields.InstanceBackingField} ?? " +
            $"throw new {CommonNames.NullReferenceException}(\"Cannot use this instance before its instance was initialized.\");")!;

        // The backing field is declared nullable; the property is hidden from editor completion by
        // the EditorBrowsable(Never) attribute.
        return new[]
        {
            CodeGenHelpers.GenerateFieldDeclaration(JniNames.Types.JavaObject, JniNames.Fields.InstanceBackingField, true, SK.PrivateKeyword, SK.ReadOnlyKeyword),
            instanceProperty.WithAttributeLists(CodeGenHelpers.GenerateEditorBrowsableNeverAttribute())
        };
    }
}
