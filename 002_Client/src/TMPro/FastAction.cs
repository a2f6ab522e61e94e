using System.Collections.Generic;


namespace TMPro
{
	/// <summary>
	/// Ordered delegate list. The dictionary gives constant-time duplicate checks and removal.
	/// </summary>
	public class FastAction
	{
		private LinkedList<System.Action> delegates = new LinkedList<System.Action>();
		private Dictionary<System.Action, LinkedListNode<System.Action>> lookup = new Dictionary<System.Action, LinkedListNode<System.Action>>();

		/// <summary>
		/// Adding a delegate to the end of the list
		/// </summary>
		/// <param name="rhs"></param>
		public void Add(System.Action rhs)
		{

			// Adding a delegate that is already present does nothing, so each delegate runs at
			// most once per Call.
			if (lookup.ContainsKey(rhs)) return;
			
            lookup[rhs] = delegates.AddLast(rhs);
		}

		/// <summary>
		/// Remove the first patch of the input delegate
		/// </summary>
		/// <param name="rhs"></param>
		public void Remove(System.Action rhs)
		{
			LinkedListNode<System.Action> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		/// <summary>
		/// Delegates run in the order they were added. A delegate may remove itself or a later one
		/// during Call; the walk goes on with the next delegate still in the list.
		/// </summary>
		public void Call()
		{
			for (LinkedListNode<System.Action> node = delegates.First; node != null; )
			{
				LinkedListNode<System.Action> next = node.Next;
				node.Value();
				node = node.List != null ? node.Next : next;
			}
		}
	}

	public class FastAction<A>
	{
		private LinkedList<System.Action<A>> delegates = new LinkedList<System.Action<A>>();
		private Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>> lookup = new Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>>();

		public void Add(System.Action<A> rhs)
		{
			// Duplicates are ignored, as in the version without parameters.
			if (lookup.ContainsKey(rhs)) return;

            lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action<A> rhs)
		{
			LinkedListNode<System.Action<A>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a)
		{
			for (LinkedListNode<System.Action<A>> node = delegates.First; node != null; )
			{
				LinkedListNode<System.Action<A>> next = node.Next;
				node.Value(a);
				node = node.List != null ? node.Next : next;
			}
		}
	}

	public class FastAction<A, B>
	{
		private LinkedList<System.Action<A, B>> delegates = new LinkedList<System.Action<A, B>>();
		private Dictionary<System.Action<A, B>, LinkedListNode<System.Action<A, B>>> lookup = new Dictionary<System.Action<A, B>, LinkedListNode<System.Action<A, B>>>();

		public void Add(System.Action<A, B> rhs)
		{
			// Duplicates are ignored, as in the version without parameters.
			if (lookup.ContainsKey(rhs)) return;

            lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action<A, B> rhs)
		{
			LinkedListNode<System.Action<A,B>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a, B b)
		{
			for (LinkedListNode<System.Action<A,B>> node = delegates.First; node != null; )
			{
				LinkedListNode<System.Action<A,B>> next = node.Next;
				node.Value(a, b);
				node = node.List != null ? node.Next : next;
			}
		}
	}
}
