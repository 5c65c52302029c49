/*
 * Plain data for one call participant's avatar: image, identification text, status message, and
 * mute and hang-up flags.
 */
namespace TORRINOR.Mobile.UIController.Models
{
	public class UserAvatarModel
	{
		public string ImageUrl { get; set; }
		public string Identification { get; set; }
		public string StatusMessage { get; set; }
		public bool CanMute { get; set; }
		public bool CanHangUp { get; set; }
		public bool IsMuted { get; set; }
	}
}
