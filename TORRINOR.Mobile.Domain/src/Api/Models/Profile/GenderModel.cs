/*
 * Model with one member, a Name string.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Profile
{
    public class GenderModel
    {
        public string Name { get; set; }
    }
}
