using System.Collections.Generic;

/// <summary>
/// A queue that keeps only its newest items: enqueuing past the limit drops the oldest.
/// </summary>
public class FixedSizedQueue<T> : Queue<T>
{
	public int Limit;

	public FixedSizedQueue(int limit)
	{
		Limit = limit;
	}

	public new void Enqueue(T item)
	{
		base.Enqueue(item);
		while (Count > Limit)
		{
			Dequeue();
		}
	}
}
