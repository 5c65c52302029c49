/*
 * Immutable pair of an email subject and body, set once in the constructor.
 */
namespace TORRINOR.Mobile.Domain.Models.Common
{
    public class EmailModel
    {
        public string Subject { get; }

        public string Body { get; }

        public EmailModel(string subject, string body)
        {
            Subject = subject;
            Body = body;
        }
    }
}
