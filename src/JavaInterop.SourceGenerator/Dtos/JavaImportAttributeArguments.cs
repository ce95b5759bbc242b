/*
 * Record pairing a Java method name with a flag opting out of Panama.
 */
using JavaInterop.Common.Attributes;

namespace JavaInterop.SourceGenerator.Dtos;

internal record JavaImportAttributeArguments(string JavaMethodName, bool OptOutPanama);
