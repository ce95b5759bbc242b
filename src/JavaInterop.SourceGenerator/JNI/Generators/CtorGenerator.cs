/*
 * Builds, with Roslyn's SyntaxFactory, the constructor-related members of generated C# proxy
 * classes that wrap Java types through JNI. For each Java constructor it emits three things: a
 * field assignment holding the constructor's JNI id, a public constructor whose body packs the
 * arguments into an args span and stores the result of _javaType.InvokeCtor in _instance, and a
 * Create method that calls that constructor. For each class it also adds utility members that wrap
 * an already existing Java object instead of constructing a new one. Every constructor emitted
 * here chains to base(JniEmptyCtorMarker.Instance). _instance and _javaType are only referenced,
 * never declared, so the surrounding generated class has to provide them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JavaInterop.SourceGenerator.Common.Dtos;
using JavaInterop.SourceGenerator.Common.Extensions;
using JavaInterop.SourceGenerator.Common.Helpers;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using SF = Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using SK = Microsoft.CodeAnalysis.CSharp.SyntaxKind;

namespace JavaInterop.SourceGenerator.JNI.Generators
{
    /// <summary>
    /// Stateless: every method turns DTOs into fresh syntax nodes, and the caller places the
    /// returned members and statements into the generated class.
    /// </summary>
    internal static class CtorGenerator
    {
        /// <summary>
        /// Returns one assignment per constructor DTO, in input order; an empty input array yields
        /// an empty result. The caller decides where these assignments are emitted.
        /// </summary>
        internal static AssignmentExpressionSyntax[] GenerateJniCtorFieldsInitializations(JavaProxyCtorDto[] ctorDtos)
        {
            // ToArray forces the lazy Select right away, so every node is built before the array
            // is handed back.
            return ctorDtos.Select((JavaProxyCtorDto ctorDto) => GenerateJniCtorFieldInitialization(ctorDto)).ToArray();
        }

        /// <summary>
        /// Emits "&lt;ctorField&gt; = &lt;JNI ctor id lookup&gt;". The field name is derived only
        /// from the constructor's parameter list, so two DTOs with identical parameter lists would
        /// produce the same field name.
        /// </summary>
        private static AssignmentExpressionSyntax GenerateJniCtorFieldInitialization(JavaProxyCtorDto ctorDto)
        {
            // The left side must match, character for character, the identifier that
            // GenerateJniCtorInvocation passes to InvokeCtor. Both call BuildJniCtorFieldName with
            // the same parameter array, so a change to one must be made to the other.
            return
                SF.AssignmentExpression
                (
                    SK.SimpleAssignmentExpression,
                    SF.IdentifierName(JniNames.BuildJniCtorFieldName(ctorDto.CtorParameters.GetArray())),
                    JniHandleFieldGenerator.GenerateGetJniCtorIdInvocation(ctorDto)
                );
        }

        /// <summary>
        /// Produces a method that creates the proxy by calling the C# constructor with the same
        /// parameters. ToCreateMethodDeclaration supplies the signature and attaches the
        /// single-return body built here.
        /// </summary>
        internal static MethodDeclarationSyntax GenerateCtorCreateMethod
        (
            JavaProxyCtorDto ctorDto, 
            string nonQualifiedCsharpTypeName
        )
        {
            ////  return new Name(arg1, arg3, arg4);
            BlockSyntax bodyBlock = 
                SF.Block
                (
                    SF.SingletonList<StatementSyntax>
                    (
                         SF.ReturnStatement
                         (
                             SF.ObjectCreationExpression(SF.IdentifierName(nonQualifiedCsharpTypeName))
                             .WithArgumentList(ctorDto.CtorParameters.GetArray().ToArgumentListSyntax())
                         )
                    )

                );
            // The argument list is built from the same parameter array as the signature. By
            // ordinary C# overload resolution, the "new" expression therefore binds to a
            // constructor of this type that accepts those parameters.
            return ctorDto.ToCreateMethodDeclaration(bodyBlock, nonQualifiedCsharpTypeName);
        }

        /// <summary>
        /// Emits the public constructor for one Java constructor. The C# base class is first
        /// initialised through the empty-marker path, and the body then creates the Java object
        /// itself and stores it in _instance.
        /// </summary>
        internal static ConstructorDeclarationSyntax GenerateCtorDeclaration
        (
            JavaProxyCtorDto ctorDto, 
            string nonQualifiedCsharpTypeName
        )
        {
            ////public constructor(params) : base(JniEmptyCtorMarker.Instance){}
            ConstructorInitializerSyntax baseCtorWithEmptyMarker =
                SF.ConstructorInitializer
                (
                    SK.BaseConstructorInitializer,
                    SF.ArgumentList
                    (
                        SF.SingletonSeparatedList
                        (
                            SF.Argument
                            (
                                expression: SF.MemberAccessExpression
                                (
                                    SK.SimpleMemberAccessExpression,
                                    SF.IdentifierName("global::JavaInterop.JNI.JniEmptyCtorMarker"), 
                                    SF.IdentifierName("Instance")
                                )
                            )
                        )
                    )
                );

            // The body is built separately, and ToConstructorDeclaration supplies the modifiers,
            // name and parameters around it.
            BlockSyntax body = GenerateCtorBody(ctorDto);

            // WithInitializer runs after ToConstructorDeclaration, so it replaces any initializer
            // that call might have set with the base(JniEmptyCtorMarker.Instance) chain.
            return
                ctorDto
                .ToConstructorDeclaration(body, nonQualifiedCsharpTypeName)
                .WithInitializer(baseCtorWithEmptyMarker);
        }

        /// <summary>
        /// Assembles the constructor body in a fixed order. The InvokeCtor call reads the local
        /// "args", so the span declaration has to come before it, and the argument declarations
        /// come first so that anything they introduce already exists when the span is built.
        /// </summary>
        private static BlockSyntax GenerateCtorBody(JavaProxyCtorDto ctorDto)
        {
            ////
            /// ARGS DECLARATIONS
            ////
            StatementSyntax argumentsDeclarations =
                MethodProxyGenerator.MethodArgumentGenerator.GenerateArgumentsDeclarations(ctorDto.CtorParameters.GetArray());

            ////
            /// ARGS ARRAY REGION =>
            /// Span<JValue> args = stackalloc JValue[anArgsLegthOrJustValue1];
            //// 
            LocalDeclarationStatementSyntax argumentsSpanDeclarations = 
                MethodProxyGenerator.MethodArgumentGenerator.GenerateArgsSpan(ctorDto.CtorParameters.GetArray());

            ////  _instance = _javaType.InvokeCtor(_ctor_######, args);
            AssignmentExpressionSyntax jniCtorInvocation =
                    SF.AssignmentExpression
                    (
                        SK.SimpleAssignmentExpression,
                        SF.IdentifierName("_instance"),
                        GenerateJniCtorInvocation(ctorDto)
                    );

            //// Final body
            ///{
            ///    argument declarations (when present)
            ///    args span declaration
            ///    "_instance = _javaType.InvokeCtor(_ctor_######, args);"
            /// }
            BlockSyntax methodInvocationBlock = SF.Block();

            // GenerateArgumentsDeclarations can return null; a null statement is skipped here
            // because adding it would put a null node into the block.
            if (argumentsDeclarations != null)
            {
                // Roslyn nodes are immutable: AddStatements returns a new block, so the result has
                // to be reassigned or the statements are lost.
                methodInvocationBlock =
                    methodInvocationBlock.AddStatements(argumentsDeclarations);
            }

            // The span declaration and the assignment are always added, even when there are no
            // argument declarations.
            return 
                methodInvocationBlock.AddStatements
                (
                    argumentsSpanDeclarations,
                    SF.ExpressionStatement
                    (
                       ////  _instance = _javaType.InvokeCtor(_ctor_######, args);
                       expression: jniCtorInvocation
                    )
                );
        }

        /// <summary>
        /// Builds "_javaType.InvokeCtor(&lt;ctorField&gt;, args)". The first argument is the field
        /// filled by GenerateJniCtorFieldInitialization, and the second is the span declared by
        /// GenerateArgsSpan.
        /// </summary>
        private static InvocationExpressionSyntax GenerateJniCtorInvocation(JavaProxyCtorDto ctorDto)
        {
            // The two arguments go in a plain ArgumentSyntax array, so SeparatedList inserts the
            // comma itself. The SyntaxNodeOrToken arrays further down list their commas by hand
            // instead.
            return
                SF.InvocationExpression
                (
                    SF.MemberAccessExpression
                    (
                        SK.SimpleMemberAccessExpression,
                        SF.IdentifierName("_javaType"),
                        SF.IdentifierName("InvokeCtor")
                    )
                ).WithArgumentList
                (
                    SF.ArgumentList
                    (
                        SF.SeparatedList
                        (
                            new ArgumentSyntax[]
                            {
                                    SF.Argument
                                    (
                                        SF.IdentifierName
                                        (
                                            JniNames.BuildJniCtorFieldName(ctorDto.CtorParameters.GetArray())
                                        )
                                    ),
                                    SF.Argument(SF.IdentifierName("args"))
                            }
                        )
                    )
                );
        }

        /// <summary>
        /// Returns three members for a sealed class and four for any other: the private wrapping
        /// constructor, the two static factory methods, and, when the class can be derived from, a
        /// protected constructor.
        /// </summary>
        internal static MemberDeclarationSyntax[] GenerateUtilityCtors(JavaInstanceClassDto classDto)
        {
            // The factory methods emit "new T(marker, javaObject)", which binds to the private
            // constructor built first, so those three members have to be generated together.
            var ctors = new List<MemberDeclarationSyntax>()
            {
                GenerateUtilityPrivateCtor(classDto),
                GenerateStaticCreateProxyInstanceMethod(classDto), 
                GenerateStaticCreateProxyInstanceForInterfaceMethod(classDto) 
            };

            // C# does not allow derivation from a sealed class, so a protected constructor there
            // would have no caller.
            if (!classDto.IsSealed())
            {
                // Appended last, after the members that are emitted for every class.
                ctors.Add(GenerateProtectedInheritanceCtor(classDto));
            }

            // Converts the list to an array, in insertion order, for the caller.
            return ctors.ToArray();
        }

        /// <summary>
        /// Emits the private constructor that wraps an existing JavaObject instead of calling a
        /// Java constructor. It takes a JniInternalMarker first, and both factory methods reach it
        /// through that parameter.
        /// </summary>
        private static ConstructorDeclarationSyntax GenerateUtilityPrivateCtor(JavaInstanceClassDto classDto)
        {
            ////              [EditorBrowsable(EditorBrowsableState.Never)]
            ////              private NameNme(global::JavaInterop.JNI.JniInternalMarker marker, global::JavaInterop.JNI.Java.JavaTypes.JavaObject javaObject)
            ////                          : base(JniEmptyCtorMarker.Instance)
            ////              { 
            ////                   _instance = javaObject;
            ////              }
            return
                SF.ConstructorDeclaration(classDto.CsharpNonQualifiedTypeName)
                .WithAttributeLists(CodeGenHelpers.GenerateEditorBrowsableNeverAttribute())
                .WithModifiers
                (
                    SF.TokenList
                    (
                        SF.Token(SK.PrivateKeyword)
                    )
                )
                .WithParameterList
                (
                    SF.ParameterList
                    (
                        SF.SeparatedList<ParameterSyntax>
                        (
                            new SyntaxNodeOrToken[]
                            {
                                SF.Parameter
                                (
                                    identifier: SF.Identifier("marker")
                                )
                                .WithType(SF.IdentifierName("global::JavaInterop.JNI.JniInternalMarker")),

                                SF.Token(SK.CommaToken),

                                SF.Parameter
                                (
                                    identifier: SF.Identifier("javaObject")
                                )
                                .WithType(SF.IdentifierName("global::JavaInterop.JNI.Java.JavaTypes.JavaObject"))
                            }
                        )
                    )
                )
                .WithInitializer
                (
                    SF.ConstructorInitializer
                    (
                        SK.BaseConstructorInitializer,
                        SF.ArgumentList
                        (
                            SF.SingletonSeparatedList
                            (
                                SF.Argument
                                (
                                    expression: SF.MemberAccessExpression
                                    (
                                        SK.SimpleMemberAccessExpression,
                                        SF.IdentifierName("global::JavaInterop.JNI.JniEmptyCtorMarker"), 
                                        SF.IdentifierName("Instance")
                                    )
                                )
                            )
                        )
                    )
                )
                .WithBody
                (
                    SF.Block
                    (
                        SF.SingletonList<StatementSyntax>
                        (
                            SF.ExpressionStatement
                            (
                                SF.AssignmentExpression(SK.SimpleAssignmentExpression, SF.IdentifierName("_instance"), SF.IdentifierName("javaObject"))
                            )
                        )
                    )
                );
        }

        /// <summary>
        /// Emits the static, explicit implementation of IJavaProxy&lt;T&gt;.CreateProxyInstance,
        /// where T is this class. Explicit interface implementations take no access modifier, which
        /// is why only the static keyword is listed. The body first turns the local reference into
        /// a JavaObject with UnsafeCreateInstance, then wraps it in a new proxy.
        /// </summary>
        private static MethodDeclarationSyntax GenerateStaticCreateProxyInstanceMethod(JavaInstanceClassDto classDto)
        {
            // The separated lists below alternate parameter, comma token, parameter.
            // SyntaxFactory.SeparatedList requires that alternation from a SyntaxNodeOrToken
            // sequence, so a missing comma breaks the list.
            return
                SF.MethodDeclaration
                (
                    SF.IdentifierName(classDto.CsharpNonQualifiedTypeName),
                    SF.Identifier("CreateProxyInstance")
                )
                .WithAttributeLists(CodeGenHelpers.GenerateEditorBrowsableNeverAttribute())
                .WithModifiers
                (
                    SF.TokenList(SF.Token(SK.StaticKeyword))
                )
                .WithExplicitInterfaceSpecifier
                (
                    SF.ExplicitInterfaceSpecifier
                    (
                        SF.GenericName
                        (
                            SF.Identifier("global::JavaInterop.JNI.Java.IJavaProxy")
                        )
                        .WithTypeArgumentList
                        (
                            SF.TypeArgumentList
                            (
                                SF.SingletonSeparatedList<TypeSyntax>
                                (
                                    SF.IdentifierName(classDto.CsharpNonQualifiedTypeName)
                                )
                            )
                        )
                    )
                )
                .WithParameterList
                (
                    SF.ParameterList
                    (
                        SF.SeparatedList<ParameterSyntax>
                        (
                            new SyntaxNodeOrToken[]
                            {
                                SF.Parameter
                                (
                                    identifier: SF.Identifier("marker")
                                )
                                .WithType(SF.IdentifierName("global::JavaInterop.JNI.JniInternalMarker")),

                                SF.Token(SK.CommaToken),

                                SF.Parameter
                                (
                                    identifier: SF.Identifier("javaObjectPtr")
                                )
                                .WithType(SF.IdentifierName("global::JavaInterop.JNI.JNITypes.JniLocalRef"))
                            }
                        )
                    )
                )
                .WithBody
                (
                    SF.Block
                    (
                        new StatementSyntax[]
                        {
                            GenerateUnsafeCreateInstanceInvocation(),
                            GenerateReturnNewProxy(classDto)
                        }
                    )
                );
        }

        /// <summary>
        /// Emits a public static factory that wraps a JavaObject the caller already holds, so
        /// unlike CreateProxyInstance it skips UnsafeCreateInstance. The "new" modifier hides a
        /// member of the same name inherited from a base class.
        /// </summary>
        private static MethodDeclarationSyntax GenerateStaticCreateProxyInstanceForInterfaceMethod(JavaInstanceClassDto classDto)
        {
            // The body is the shared return statement alone, and it uses this method's own
            // "marker" and "javaObject" parameters.
            return
                SF.MethodDeclaration
                (
                    SF.IdentifierName(classDto.CsharpNonQualifiedTypeName),
                    SF.Identifier("CreateProxyInstanceForInterface")
                )
                .WithAttributeLists(CodeGenHelpers.GenerateEditorBrowsableNeverAttribute())
                .WithModifiers
                (
                    SF.TokenList
                    (
                        SF.Token(SK.PublicKeyword),
                        SF.Token(SK.StaticKeyword),
                        SF.Token(SK.NewKeyword)
                    )
                )
                .WithParameterList
                (
                    SF.ParameterList
                    (
                        SF.SeparatedList<ParameterSyntax>
                        (
                            new SyntaxNodeOrToken[]
                            {
                                SF.Parameter
                                (
                                    identifier: SF.Identifier("marker")
                                )
                                .WithType(SF.IdentifierName("global::JavaInterop.JNI.JniInternalMarker")),

                                SF.Token(SK.CommaToken),

                                SF.Parameter
                                (
                                    identifier: SF.Identifier("javaObject")
                                )
                                .WithType(SF.IdentifierName("global::JavaInterop.JNI.Java.JavaTypes.JavaObject"))
                            }
                        )
                    )
                )
                .WithBody
                (
                    SF.Block
                    (
                        new StatementSyntax[]
                        {
                            GenerateReturnNewProxy(classDto)
                        }
                    ) 
                );
        }

        /// <summary>
        /// Builds "JavaObject javaObject = UnsafeCreateInstance(marker, javaObjectPtr);". It names
        /// the local "javaObject" so that GenerateReturnNewProxy, which refers to that name, works
        /// in both factory methods.
        /// </summary>
        private static LocalDeclarationStatementSyntax GenerateUnsafeCreateInstanceInvocation()
        {
            // The type is written with global::, so the emitted code does not depend on the using
            // directives of the generated file.
            return
                SF.LocalDeclarationStatement
                (
                    SF.VariableDeclaration
                    (
                        type: SF.IdentifierName("global::JavaInterop.JNI.Java.JavaTypes.JavaObject") 
                    )
                    .WithVariables
                    (
                        SF.SingletonSeparatedList
                        (
                            SF.VariableDeclarator
                            (
                                SF.Identifier("javaObject")
                            )
                            .WithInitializer
                            (
                                SF.EqualsValueClause
                                (
                                    SF.InvocationExpression
                                    (
                                        SF.IdentifierName("UnsafeCreateInstance")
                                    )
                                    .WithArgumentList
                                    (
                                        SF.ArgumentList
                                        (
                                            SF.SeparatedList<ArgumentSyntax>
                                            (
                                                new SyntaxNodeOrToken[]
                                                {
                                                    SF.Argument(SF.IdentifierName("marker")),
                                                    SF.Token(SK.CommaToken),
                                                    SF.Argument
                                                    (
                                                        SF.IdentifierName("javaObjectPtr")
                                                    )
                                                }
                                            )
                                        )
                                    )
                                )
                                
                            )
                            
                        )
                    )
                );
        }

        /// <summary>
        /// Builds "return new T(marker, javaObject);". The identifiers are fixed, so each method
        /// that uses it must provide a "marker" and a "javaObject" in scope, either as parameters
        /// or as locals.
        /// </summary>
        private static ReturnStatementSyntax GenerateReturnNewProxy(JavaInstanceClassDto classDto)
        {
            // With a JniInternalMarker and a JavaObject as arguments, this call resolves to the
            // private constructor from GenerateUtilityPrivateCtor.
            return
                SF.ReturnStatement
                (
                    SF.ObjectCreationExpression(SF.IdentifierName(classDto.CsharpNonQualifiedTypeName))
                    .WithArgumentList
                    (
                        SF.ArgumentList
                        (
                            SF.SeparatedList<ArgumentSyntax>
                            (
                                new SyntaxNodeOrToken[]
                                {
                                    SF.Argument(SF.IdentifierName("marker")),
                                    SF.Token(SK.CommaToken),
                                    SF.Argument(SF.IdentifierName("javaObject"))
                                }
                            )
                        )
                    )
                );
        }

        /// <summary>
        /// Emits a protected, empty-bodied constructor that takes a JniEmptyCtorMarker. A derived
        /// class can chain to it and skip both the Java constructor call and the wrapping of an
        /// existing object, and the constructor passes the empty marker further up to its own base.
        /// </summary>
        private static ConstructorDeclarationSyntax GenerateProtectedInheritanceCtor(JavaInstanceClassDto classDto)
        {
            ////              [EditorBrowsable(EditorBrowsableState.Never)]
            ////              protected NameNme(global::JavaInterop.JNI.JniEmptyCtorMarker marker) : base(JniEmptyCtorMarker.Instance)
            ////              { 
            ////              }
            return
                SF.ConstructorDeclaration(classDto.CsharpNonQualifiedTypeName)
                .WithAttributeLists(CodeGenHelpers.GenerateEditorBrowsableNeverAttribute())
                .WithModifiers
                (
                    SF.TokenList
                    (
                        SF.Token(SK.ProtectedKeyword)
                    )
                )
                .WithParameterList
                (
                    SF.ParameterList
                    (
                        SF.SeparatedList<ParameterSyntax>
                        (
                            new SyntaxNodeOrToken[]
                            {
                                SF.Parameter
                                (
                                    identifier: SF.Identifier("marker")
                                )
                                .WithType(SF.IdentifierName("global::JavaInterop.JNI.JniEmptyCtorMarker"))
                            }
                        )
                    )
                )
                .WithInitializer
                (
                    SF.ConstructorInitializer
                    (
                        SK.BaseConstructorInitializer,
                        SF.ArgumentList
                        (
                            SF.SingletonSeparatedList
                            (
                                SF.Argument
                                (
                                    expression: SF.MemberAccessExpression
                                    (
                                        SK.SimpleMemberAccessExpression,
                                        SF.IdentifierName("global::JavaInterop.JNI.JniEmptyCtorMarker"),
                                        SF.IdentifierName("Instance")
                                    )
                                )
                            )
                        )
                    )
                )
                .WithBody(SF.Block());
        }
    }
}
