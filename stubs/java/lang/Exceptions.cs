// Stand-in for the engine's Java-style exceptions (java.lang RuntimeException and its kin).
using System;

namespace java.lang
{
	public class RuntimeException : Exception
	{
		public RuntimeException() { }
		public RuntimeException(string message) : base(message) { }
	}

	/// <summary>
	/// Java puts IllegalArgumentException between this class and RuntimeException; this stub does
	/// not.
	/// </summary>
	public class NumberFormatException : RuntimeException
	{
		public NumberFormatException(string message) : base(message) { }
	}

	public class IndexOutOfBoundsException : RuntimeException
	{
		public IndexOutOfBoundsException(string message) : base(message) { }
	}

	public class InterruptedException : Exception
	{
		public InterruptedException() { }
	}
}
