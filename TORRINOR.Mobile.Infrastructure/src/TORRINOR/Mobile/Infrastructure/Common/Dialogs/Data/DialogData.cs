using System.Collections.Generic;

namespace TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data
{
    /// <summary>
    /// Plain data carrier for a whole dialog, as DialogModelBuilder.From and DialogModel.Update read it.
    /// </summary>
    public class DialogData
    {
        public string Id { get; set; }
        public int Priority { get; set; }
        public bool Cancelable { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public List<ButtonData> Buttons { get; set; } = new List<ButtonData>();
    }
}
