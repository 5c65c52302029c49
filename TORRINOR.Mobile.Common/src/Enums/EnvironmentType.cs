/*
 * Build environments that choose server and IDs; values start at 1.
 */
namespace TORRINOR.Mobile.Common.Enums
{
    public enum EnvironmentType
    {
        Develop = 1,
        QA = 2,
        Production = 3
    }
}
