/*
 * Record carrying a class proxy's Java full type name and import mode, compared by value.
 */
using JavaInterop.Common.Attributes;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace JavaInterop.SourceGenerator.Dtos
{
    internal record JavaClassProxyAttributeArguments(string JavaFullTypeName, JavaImportMode JavaImportMode);
}
