/*
 * The environment, production or develop, numbered from 1.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum MobileEnvironmentEnum
    {
        Production = 1,
        Develop = 2
    }
}
