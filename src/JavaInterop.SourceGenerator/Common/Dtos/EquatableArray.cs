using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JavaInterop.SourceGenerator.Common.Helpers;

namespace JavaInterop.SourceGenerator.Common.Dtos;

/// <summary>
/// Similar to System.Collection.Immutable.ImmutableArray{T}, but implements IEquatable{T} using SequenceEqual.
/// </summary>
/// <typeparam name="T">The type of values in the array.</typeparam>
public readonly struct EquatableArray<T>(T[]? array) : IEquatable<EquatableArray<T>>, IEnumerable<T> where T : IEquatable<T>
{
    /// <summary>
    /// Compares element by element. A null array and an empty one are equal, since both give an
    /// empty span. Records holding this struct therefore compare by content.
    /// </summary>
    public bool Equals(EquatableArray<T> array)
    {
        return AsSpan().SequenceEqual(array.AsSpan());
    }

    
    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is EquatableArray<T> array)
        {
            return Equals(array);
        }

        return false;
    }


    public override int GetHashCode()
    {
        var local = array;  
        
        // Null and empty both hash to 0, which keeps the hash consistent with Equals treating them
        // as equal.
        if (local == null || local.Length == 0)
        {
            return 0;
        }
        
        var hashCode = new HashCode();

        foreach (var item in local)
        {
            hashCode.Add(item);
        }

        return hashCode.ToHashCode();
    }

    /// <summary>
    /// Returns a <see cref="ReadOnlySpan{T}"/> wrapping the underlying data for the current instance.
    /// </summary>
    /// <returns>A <see cref="ReadOnlySpan{T}"/> wrapping the underlying data for the current instance.</returns>
    public ReadOnlySpan<T> AsSpan()
    {
        // AsSpan on a null array gives an empty span, so callers need no null check.
        return array.AsSpan();
    }

    /// <summary>
    /// Returns the underlying array for the current instance.
    /// </summary>
    /// <returns>The underlying array for the current instance.</returns>
    public T[] GetArray()
    {
        // Returns the wrapped array itself, not a copy. Writing to it changes this value's
        // equality and hash.
        return array ?? [];
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
        return ((IEnumerable<T>)(array ?? [])).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable<T>)(array ?? [])).GetEnumerator();
    }

    public int Count => array?.Length ?? 0;

    /// <summary>
    /// Checks whether two <see cref="EquatableArray{T}"/> values are the same.
    /// </summary>
    /// <param name="left">The first <see cref="EquatableArray{T}"/> value.</param>
    /// <param name="right">The second <see cref="EquatableArray{T}"/> value.</param>
    /// <returns>Whether <paramref name="left"/> and <paramref name="right"/> are the same.</returns>
    public static bool operator ==(EquatableArray<T> left, EquatableArray<T> right)
    {
        return left.Equals(right);
    }

    /// <summary>
    /// Checks whether two <see cref="EquatableArray{T}"/> values are not the same.
    /// </summary>
    /// <param name="left">The first <see cref="EquatableArray{T}"/> value.</param>
    /// <param name="right">The second <see cref="EquatableArray{T}"/> value.</param>
    /// <returns>Whether <paramref name="left"/> and <paramref name="right"/> are not the same.</returns>
    public static bool operator !=(EquatableArray<T> left, EquatableArray<T> right)
    {
        return !left.Equals(right);
    }

    /// <summary>
    /// An empty <see cref="EquatableArray{T}"/> instance.
    /// </summary>
    public static readonly EquatableArray<T> Empty = new([]);
}
