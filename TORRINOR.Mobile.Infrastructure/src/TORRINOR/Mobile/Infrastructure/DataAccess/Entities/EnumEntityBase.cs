/*
 * Base class for an enum stored as its integer Id. Only Id takes part in JSON, and Value converts
 * it back to TEnum; for example, Id 2 gives the member whose underlying value is 2.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using Newtonsoft.Json;
using System;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Entities
{
	public abstract class EnumEntityBase<TEnum>
	{
		public int Id { get; private set; }
		[JsonIgnore]
		public abstract string Name { get; }
		[JsonIgnore]
		public TEnum Value => (TEnum)Enum.ToObject(typeof(TEnum), Id);

		protected EnumEntityBase(int id)
		{
			Id = id;
		}
	}
}
