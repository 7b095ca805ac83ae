// Stand-in for NGUI's BetterList (NGUI is not on any registry): a growable array whose buffer is open to
// the caller.
using System;

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int inIndex]
	{
		get { return buffer[inIndex]; }
		set { buffer[inIndex] = value; }
	}

	public void Add(T inItem)
	{
		if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
		buffer[size++] = inItem;
	}

	/// <summary>
	/// Keeps the buffer; only the size goes back to 0.
	/// </summary>
	public void Clear()
	{
		size = 0;
	}
}
