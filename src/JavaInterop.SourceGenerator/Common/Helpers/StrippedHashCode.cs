using System.Collections.Generic;

namespace JavaInterop.SourceGenerator.Common.Helpers;

/// <summary>
/// Combines hash codes of a sequence of values (System.HashCode is not part of netstandard2.0).
/// </summary>
public struct StrippedHashCode
{
    private int _hash;

    public void Add<T>(T value)
    {
        unchecked
        {
            _hash = (_hash * 31) + EqualityComparer<T>.Default.GetHashCode(value!);
        }
    }

    public readonly int ToHashCode() => _hash;
}
