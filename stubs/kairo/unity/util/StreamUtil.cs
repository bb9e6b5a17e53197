// Stand-in for the engine's stream helpers (big-endian values, strings, arrays and objects on java.io streams).
using System;
using System.IO;
using System.Reflection;
using System.Text;
using java.io;

namespace kairo.unity.util
{
	public class StreamUtil
	{
		public static void WriteByte(OutputStream os, int v)
		{
			os.Write(v & 0xff);
		}

		public static sbyte ReadByte(InputStream stream)
		{
			int c = stream.Read();
			if (c < 0)
			{
				throw new EndOfStreamException();
			}
			return (sbyte)c;
		}

		public static void WriteBoolean(OutputStream os, bool v)
		{
			WriteByte(os, v ? 1 : 0);
		}

		public static bool ReadBoolean(InputStream stream)
		{
			return ReadByte(stream) != 0;
		}

		public static void WriteShort(OutputStream os, int v)
		{
			WriteBytes(os, v, 2);
		}

		public static short ReadShort(InputStream stream)
		{
			return (short)ReadBytes(stream, 2);
		}

		public static void WriteInt(OutputStream os, int v)
		{
			WriteBytes(os, v, 4);
		}

		public static int ReadInt(InputStream stream)
		{
			return (int)ReadBytes(stream, 4);
		}

		public static void WriteLong(OutputStream os, long v)
		{
			WriteBytes(os, v, 8);
		}

		public static long ReadLong(InputStream stream)
		{
			return ReadBytes(stream, 8);
		}

		public static void WriteFloat(OutputStream os, float v)
		{
			WriteInt(os, BitConverter.SingleToInt32Bits(v));
		}

		public static float ReadFloat(InputStream stream)
		{
			return BitConverter.Int32BitsToSingle(ReadInt(stream));
		}

		/// A string is its UTF-8 byte count (-1 for null) and the bytes.
		public static void WriteString(OutputStream os, string s)
		{
			if (s == null)
			{
				WriteInt(os, -1);
				return;
			}
			byte[] b = Encoding.UTF8.GetBytes(s);
			WriteInt(os, b.Length);
			os.Write(b, 0, b.Length);
		}

		public static string ReadString(InputStream stream)
		{
			int len = ReadInt(stream);
			if (len < 0)
			{
				return null;
			}
			byte[] b = new byte[len];
			for (int i = 0; i < len; i++)
			{
				b[i] = (byte)ReadByte(stream);
			}
			return Encoding.UTF8.GetString(b);
		}

		/// An array (of any depth) is its length (-1 for null) and its elements; the leaf
		/// values take size bytes each (1, 2, 4 or 8).
		public static void WriteArray(OutputStream os, Array array, int size)
		{
			if (array == null)
			{
				WriteInt(os, -1);
				return;
			}
			WriteInt(os, array.Length);
			bool nested = array.GetType().GetElementType().IsArray;
			for (int i = 0; i < array.Length; i++)
			{
				object v = array.GetValue(i);
				if (nested)
				{
					WriteArray(os, (Array)v, size);
				}
				else
				{
					WriteBytes(os, Convert.ToInt64(v), size);
				}
			}
		}

		public static T ReadArray<T>(InputStream stream, int size)
		{
			return (T)(object)ReadArray(stream, typeof(T), size);
		}

		private static Array ReadArray(InputStream stream, Type type, int size)
		{
			int len = ReadInt(stream);
			if (len < 0)
			{
				return null;
			}
			Type element = type.GetElementType();
			Array array = Array.CreateInstance(element, len);
			for (int i = 0; i < len; i++)
			{
				if (element.IsArray)
				{
					array.SetValue(ReadArray(stream, element, size), i);
				}
				else
				{
					long v = ReadBytes(stream, size);
					if (size == 1)
					{
						v = (sbyte)v;
					}
					else if (size == 2)
					{
						v = (short)v;
					}
					else if (size == 4)
					{
						v = (int)v;
					}
					array.SetValue(Convert.ChangeType(v, element), i);
				}
			}
			return array;
		}

		/// An object is a present flag and what its own Serialize(OutputStream) writes; it is read
		/// back into a new T (parameterless constructor, may be private) by its Deserialize(InputStream).
		public static void WriteObject(OutputStream os, object obj)
		{
			WriteBoolean(os, obj != null);
			if (obj != null)
			{
				obj.GetType().GetMethod("Serialize", new Type[] { typeof(OutputStream) }).Invoke(obj, new object[] { os });
			}
		}

		public static T ReadObject<T>(InputStream stream)
		{
			if (!ReadBoolean(stream))
			{
				return default(T);
			}
			T obj = (T)Activator.CreateInstance(typeof(T), true);
			typeof(T).GetMethod("Deserialize", new Type[] { typeof(InputStream) }).Invoke(obj, new object[] { stream });
			return obj;
		}

		private static void WriteBytes(OutputStream os, long v, int size)
		{
			for (int i = size - 1; i >= 0; i--)
			{
				os.Write((int)(v >> (i * 8)) & 0xff);
			}
		}

		private static long ReadBytes(InputStream stream, int size)
		{
			long v = 0;
			for (int i = 0; i < size; i++)
			{
				int c = stream.Read();
				if (c < 0)
				{
					throw new EndOfStreamException();
				}
				v = (v << 8) | (long)c;
			}
			return v;
		}
	}
}
