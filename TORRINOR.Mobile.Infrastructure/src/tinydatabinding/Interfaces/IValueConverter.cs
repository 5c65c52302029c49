/*
 * Converts values either untyped as objects or, in the generic form, from a source type to a
 * destination type.
 */
namespace tinydatabinding.Interfaces
{
	public interface IValueConverter
	{
		#region abstract

		object Convert(object value);

		#endregion

	}

	public interface IValueConverter<in TValueSrc, out TValueDst> : IValueConverter
	{
		#region abstract

		TValueDst Convert(TValueSrc value);

		#endregion

	}
}
