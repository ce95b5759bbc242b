using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JavaInterop.SourceGenerator.Common.Helpers;

namespace JavaInterop.SourceGenerator.Common.Dtos;

/// <summary>
/// Same contract as EquatableArray, but for structs such as enums that lack an IEquatable&lt;T&gt;
/// constraint. Null and empty arrays compare equal and both hash to 0.
/// </summary>
public readonly struct EquatableArrayOfValueTypes<T>(T[]? array) : IEquatable<EquatableArrayOfValueTypes<T>>, IEnumerable<T>
    where T : struct
{
    public bool Equals(EquatableArrayOfValueTypes<T> other)
    {
        // GetArray turns null into an empty array, so lengths can be compared without null checks.
        var sourceArray = GetArray();
        var otherArray = other.GetArray();

        if (sourceArray.Length != otherArray.Length)
        {
            return false;
        }

        for (var i = 0; i < sourceArray.Length; i++)
        {
            // With T constrained only to struct, this goes through Equals(object). Enum elements
            // such as SyntaxKind compare by value.
            if (!sourceArray[i].Equals(otherArray[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is EquatableArrayOfValueTypes<T> array)
        {
            return Equals(array);
        }

        return false;
    }
    
    /// <summary>
    /// Must stay in step with Equals. Null and empty hash alike, and the elements are hashed in
    /// order.
    /// </summary>
    public override int GetHashCode()
    {
        var local = array;  
        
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
        // A null array gives an empty span.
        return array.AsSpan();
    }

    /// <summary>
    /// Returns the underlying array for the current instance.
    /// </summary>
    /// <returns>The underlying array for the current instance.</returns>
    public T[] GetArray()
    {
        // Returns the wrapped array itself, not a copy. Changing it changes equality and hash.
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
    /// Checks whether two <see cref="EquatableArrayOfValueTypes{T}"/> values are the same.
    /// </summary>
    /// <param name="left">The first <see cref="EquatableArrayOfValueTypes{T}"/> value.</param>
    /// <param name="right">The second <see cref="EquatableArrayOfValueTypes{T}"/> value.</param>
    /// <returns>Whether <paramref name="left"/> and <paramref name="right"/> are the same.</returns>
    public static bool operator ==(EquatableArrayOfValueTypes<T> left, EquatableArrayOfValueTypes<T> right)
    {
        return left.Equals(right);
    }

    /// <summary>
    /// Checks whether two <see cref="EquatableArrayOfValueTypes{T}"/> values are not the same.
    /// </summary>
    /// <param name="left">The first <see cref="EquatableArrayOfValueTypes{T}"/> value.</param>
    /// <param name="right">The second <see cref="EquatableArrayOfValueTypes{T}"/> value.</param>
    /// <returns>Whether <paramref name="left"/> and <paramref name="right"/> are not the same.</returns>
    public static bool operator !=(EquatableArrayOfValueTypes<T> left, EquatableArrayOfValueTypes<T> right)
    {
        return !left.Equals(right);
    }

    /// <summary>
    /// An empty <see cref="EquatableArrayOfValueTypes{T}"/> instance.
    /// </summary>
    public static readonly EquatableArrayOfValueTypes<T> Empty = new([]);
}
