using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// The result of an operation that either gives an item or fails with an error message. A T
	/// or a string converts to it implicitly (a null T gives a null Return), and it converts back
	/// to its item.
	/// </summary>
	public class Return<T>
	{
		readonly T mItem;
		readonly string mError;

		public Return(T item)
			: this(item, null)
		{
		}

		Return(T item, string error)
		{
			mItem = item;
			mError = error;
		}

		/// <summary>The message when the operation failed, otherwise null.</summary>
		public string Error => mError;

		/// <summary>The item; default when the operation failed.</summary>
		public T Item => mItem;

		/// <summary>The error message when failed, otherwise the item.</summary>
		public object Value => mError != null ? mError : mItem;

		public string GetError() => mError;

		/// <summary>The item; throws IXRARIXException with the message when the operation failed.</summary>
		public T ValueOrThrow()
		{
			if (mError != null)
				throw new IXRARIXException(mError);
			return mItem;
		}

		/// <summary>The function of the item; throws when the operation failed.</summary>
		public R Resolve<R>(Func<T, R> selector)
		{
			return selector(ValueOrThrow());
		}

		public static implicit operator Return<T>(T item)
		{
			return item == null ? null : new Return<T>(item);
		}

		public static implicit operator Return<T>(string error)
		{
			return new Return<T>(default, error);
		}

		public static implicit operator T(Return<T> value)
		{
			return value.ValueOrThrow();
		}
	}
}
