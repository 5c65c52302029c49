/*
 * Holds validation messages: add one, remove those of a category, clear all, or read them back as
 * a list; IsEmpty reports whether any remain.
 */
using System.Collections.Generic;

namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IValidationContainer
    {
        bool IsEmpty { get;  }

        IList<IValidationMessage> GetMessages();

        void Add(IValidationMessage validationMessage);

        void Remove(string category);

        void Clear();
    }
}
