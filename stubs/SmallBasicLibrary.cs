// Stand-in for the Small Basic library (Microsoft.SmallBasic.Library and its Internal part),
// which no package registry here serves. It holds only what src/_SmallBasicProgram.cs calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Microsoft.SmallBasic.Library
{
	/// <summary>
	/// A Small Basic value: text, which reads as a number where it is one, or an array of values
	/// by index. Comparisons give "True" or "False", which a condition reads as a bool. The
	/// program compares with == and never calls Equals, so that is left as it is.
	/// </summary>
#pragma warning disable CS0660, CS0661
	public sealed class Primitive
	{
		private readonly string text;

		private readonly Dictionary<string, Primitive> items;

		private Primitive(string text, Dictionary<string, Primitive> items)
		{
			this.text = text;
			this.items = items;
		}

		private Primitive(decimal number)
			: this(number.ToString("G29", CultureInfo.InvariantCulture), null)
		{
		}

		/// <summary>
		/// The value as a number; text that is not one counts as 0.
		/// </summary>
		internal decimal Number
		{
			get
			{
				decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal number);
				return number;
			}
		}

		public static implicit operator Primitive(int value)
		{
			return new Primitive(value);
		}

		public static implicit operator Primitive(double value)
		{
			return new Primitive((decimal)value);
		}

		public static implicit operator Primitive(decimal value)
		{
			return new Primitive(value);
		}

		public static implicit operator Primitive(string value)
		{
			return new Primitive(value, null);
		}

		public static implicit operator bool(Primitive value)
		{
			return string.Equals(value.text, "True", StringComparison.OrdinalIgnoreCase);
		}

		public static Primitive operator +(Primitive left, Primitive right)
		{
			return left.Number + right.Number;
		}

		public static Primitive operator -(Primitive left, Primitive right)
		{
			return left.Number - right.Number;
		}

		public static Primitive operator *(Primitive left, Primitive right)
		{
			return left.Number * right.Number;
		}

		public static Primitive operator /(Primitive left, Primitive right)
		{
			return left.Number / right.Number;
		}

		public static Primitive operator <(Primitive left, Primitive right)
		{
			return Truth(left.Number < right.Number);
		}

		public static Primitive operator <=(Primitive left, Primitive right)
		{
			return Truth(left.Number <= right.Number);
		}

		public static Primitive operator >(Primitive left, Primitive right)
		{
			return Truth(left.Number > right.Number);
		}

		public static Primitive operator >=(Primitive left, Primitive right)
		{
			return Truth(left.Number >= right.Number);
		}

		/// <summary>
		/// Numbers compare as numbers, anything else as text regardless of case.
		/// </summary>
		public static Primitive operator ==(Primitive left, Primitive right)
		{
			if (decimal.TryParse(left.text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal leftNumber)
				&& decimal.TryParse(right.text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal rightNumber))
			{
				return Truth(leftNumber == rightNumber);
			}
			return Truth(string.Equals(left.text, right.text, StringComparison.OrdinalIgnoreCase));
		}

		public static Primitive operator !=(Primitive left, Primitive right)
		{
			return Truth(!(left == right));
		}

		public static Primitive op_And(Primitive left, Primitive right)
		{
			return Truth(left && right);
		}

		public static Primitive op_Or(Primitive left, Primitive right)
		{
			return Truth(left || right);
		}

		/// <summary>
		/// The value stored at index, or empty text where there is none.
		/// </summary>
		public static Primitive GetArrayValue(Primitive array, Primitive index)
		{
			if (array?.items != null && array.items.TryGetValue(index.text, out Primitive value))
			{
				return value;
			}
			return "";
		}

		/// <summary>
		/// A copy of array, which may still be unset, with value stored at index.
		/// </summary>
		public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index)
		{
			Dictionary<string, Primitive> items = array?.items == null ? new Dictionary<string, Primitive>() : new Dictionary<string, Primitive>(array.items);
			items[index.text] = value;
			return new Primitive("", items);
		}

		public override string ToString()
		{
			return text;
		}

		private static Primitive Truth(bool value)
		{
			return value ? "True" : "False";
		}
	}

	public static class Program
	{
		/// <summary>
		/// Waits the given number of milliseconds.
		/// </summary>
		public static void Delay(Primitive milliseconds)
		{
			Thread.Sleep((int)milliseconds.Number);
		}
	}

	public static class TextWindow
	{
		/// <summary>
		/// Waits for a key only where the text window was shown; this program never shows it, so
		/// there is nothing to wait for.
		/// </summary>
		public static void PauseIfVisible()
		{
		}
	}
}

namespace Microsoft.SmallBasic.Library.Internal
{
	/// <summary>
	/// Start and end of a compiled program. Without windows to set up or wait for, neither has
	/// work to do.
	/// </summary>
	public static class SmallBasicApplication
	{
		public static void BeginProgram()
		{
		}

		public static void EndProgram()
		{
		}
	}
}
