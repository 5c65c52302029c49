/*
 * Wraps one delegate as both a typed and an untyped value converter; both Convert overloads call
 * the same delegate.
 */
using System;
using tinydatabinding.Interfaces;

namespace tinydatabinding.Converters
{
	public class SimpleValueConverter<TValueSrc, TValueDst> : IValueConverter<TValueSrc, TValueDst>
	{
		#region props

		private Func<TValueSrc, TValueDst> ConvertFunc { get; }

		#endregion

		#region ctor

		public SimpleValueConverter(Func<TValueSrc, TValueDst> convertFunc)
		{
			ConvertFunc = convertFunc;
		}

		#endregion

		#region IValueConverter

		public TValueDst Convert(TValueSrc value)
		{
			// The constructor accepts a null delegate; that is reported only when a conversion is
			// attempted.
			if (ConvertFunc == null)
			{
				throw new NotImplementedException("Conversion method is not set");
			}

			return ConvertFunc(value);
		}

		#endregion

		#region IValueConverter

		public object Convert(object value)
		{
			if (ConvertFunc == null)
			{
				throw new NotImplementedException("Conversion method is not set");
			}

			// This throws InvalidCastException when value is not a TValueSrc, and
			// NullReferenceException when value is null and TValueSrc is a value type.
			return ConvertFunc((TValueSrc)value);
		}
		#endregion
	}
}
