/*
 * Holds the fixed names and type names that generated code refers to. It also has string extension
 * helpers that map between proxy, interface and field names by trimming a known suffix or prefix,
 * or by lowering the first letter.
 */
namespace JavaInterop.SourceGenerator.Common
{
    public static class CommonNames
    {
        public const string Value = nameof(Value);
        public const string Empty = nameof(Empty);
        public const string Args = "args";
        public const string ArgsArr = "argsArr";
        public const string Span_empty = Empty;
        /// <summary>
        /// The global:: prefix makes generated code bind to the System types even when the user's
        /// code declares types with the same names.
        /// </summary>
        public const string Lazy = "global::System.Lazy";
        public const string NullReferenceException = "global::System.NullReferenceException";
        public const string Dictionary = "global::System.Collections.Generic.Dictionary";
        public const string Object = "object";
        public const string TryGetValue = nameof(TryGetValue);
        public const string JavaLangString = "java.lang.String";
        public const string JavaLangObject = "java.lang.Object";
        public const string _proxy = "Proxy";

        /// <summary>
        /// Returns value unchanged unless it ends with wordToStrip; for example "FooProxy" with
        /// "Proxy" gives "Foo".
        /// </summary>
        public static string StripSubstringFromEnd(this string value, string wordToStrip)
        {
            if (value.EndsWith(wordToStrip))
            {
                return value.Substring(0, value.Length - wordToStrip.Length);
            }

            return value;
        }

        public static string StripSubstringFromBeginning(this string value, string wordToStrip)
        {
            if (value.StartsWith(wordToStrip))
            {
                return value.Substring(wordToStrip.Length, value.Length - wordToStrip.Length);
            }

            return value;
        }

        public static string TryStripProxy(this string value)
            => value.StripSubstringFromEnd(_proxy);
        
        /// <summary>
        /// Only the segment after the last dot loses a leading I: "Outer.IInner" gives
        /// "Outer.Inner" and "IFoo" gives "Foo". A name ending in a dot is returned as is, which
        /// keeps the index read below in range.
        /// </summary>
        public static string TryStripIFromInterfaceName(this string interfaceName)
        {
            //Check if we are dealing with nested interfaces, in that case strip the I of the innermost name
            var lastDotIndex = interfaceName.LastIndexOf('.');

            if (lastDotIndex == -1)
            {
                return interfaceName.StripSubstringFromBeginning("I");
            }

            if (lastDotIndex >= interfaceName.Length - 1 || interfaceName[lastDotIndex + 1] != 'I')
            {
                return interfaceName;
            }

            return interfaceName.Substring(0, lastDotIndex + 1) + interfaceName.Substring(lastDotIndex + 2);
        }

        /// <summary>
        /// name must be non-empty, since name[0] is read first.
        /// </summary>
        public static string FirstLetterToLower(this string name)
            => char.ToLowerInvariant(name[0]) + name.Substring(1);
    }
}
