/*
 * Holds validation messages in a list, with each access locked on the list itself. Reads return
 * copies, and messages can be removed by category or all at once. ValidationProcessor fills it and
 * clears it first by default.
 */
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Infrastructure.Common.Validation
{
	public class ValidationContainer : IValidationContainer
	{
		public bool IsEmpty
		{
			get
			{
				lock (_messages)
				{
					return _messages.Count == 0;
				}
			}
		}

		public IList<IValidationMessage> GetMessages()
		{
			lock (_messages)
			{
				return _messages.ToList();
			}
		}

		public void Add(IValidationMessage validationMessage)
		{
			lock (_messages)
			{
				_messages.Add(validationMessage);
			}
		}

		public void Remove(string category)
		{
			lock (_messages)
			{
				// Matches are collected into a separate list first because the list cannot be
				// changed while it is being enumerated. A null category removes the messages that
				// have no category.
				List<IValidationMessage> tmp = _messages.Where(x => x.Category == category).ToList();
				foreach (IValidationMessage x in tmp)
				{
					_messages.Remove(x);
				}
			}
		}

		public void Clear()
		{
			lock (_messages)
			{
				_messages.Clear();
			}
		}

		private readonly IList<IValidationMessage> _messages = new List<IValidationMessage>();
	}
}
