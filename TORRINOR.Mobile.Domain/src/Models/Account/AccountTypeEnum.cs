/*
 * Two account kinds, client and interpreter, numbered 1 and 2 explicitly.
 */
namespace TORRINOR.Mobile.Domain.Models.Account
{
    public enum AccountTypeEnum
    {
        Client = 1,
        Interpreter = 2
    }
}
