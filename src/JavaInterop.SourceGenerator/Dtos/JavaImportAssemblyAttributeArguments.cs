/*
 * Value-compared record holding a single JniPanamaUsageOption setting.
 */
using JavaInterop.Common.Attributes;

namespace JavaInterop.SourceGenerator.Dtos;

internal record JavaImportAssemblyAttributeArguments(JniPanamaUsageOption JniPanamaUsageOption);
