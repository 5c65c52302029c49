namespace TORRINOR.Mobile.Domain.Api.Models.Chat
{
    /// <summary>
    /// Joins the chat room of a call; RoomName is the call id.
    /// </summary>
    public class ChatRequestDTO
    {
        public int RoomName { get; set; }
        public int? CompanyAccountId { get; set; }
        public int UserAccountId { get; set; }
    }
}
