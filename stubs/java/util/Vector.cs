// Stand-in for the engine's Java-style growable list (java.util Vector), typed and untyped.
using System;
using System.Collections.Generic;

namespace java.util
{
	public class Vector<T> : List<T>
	{
		public void AddElement(T obj)
		{
			Add(obj);
		}

		public T ElementAt(int index)
		{
			CheckIndex(index);
			return this[index];
		}

		public T FirstElement()
		{
			return ElementAt(0);
		}

		public T LastElement()
		{
			return ElementAt(Count - 1);
		}

		public void SetElementAt(T obj, int index)
		{
			CheckIndex(index);
			this[index] = obj;
		}

		/// <summary>
		/// Java's Vector.set takes the index first and returns the old element; this stub takes the
		/// element first and returns nothing.
		/// </summary>
		public void Set(T obj, int index)
		{
			SetElementAt(obj, index);
		}

		public void RemoveElementAt(int index)
		{
			CheckIndex(index);
			RemoveAt(index);
		}

		public void RemoveAllElements()
		{
			Clear();
		}

		/// The elements as a list (the vector itself).
		public List<T> List
		{
			get { return this; }
		}

		public int Size()
		{
			return Count;
		}

		private void CheckIndex(int index)
		{
			if (index < 0 || index >= Count)
			{
				throw new java.lang.IndexOutOfBoundsException(index + " >= " + Count);
			}
		}
	}

	public class Vector : Vector<object>
	{
	}
}
