/*
 * Asks the user to rate a finished call, giving a rating and a call-quality value, and reports the
 * result to an ICallRatingController. The builder is created once, with priority 4 and not
 * cancelable. Show records the call id and the controller before scheduling. The view writes
 * Rating and CallQuality, and OnButtonClick forwards either a dismissal or the rating for the
 * stored call.
 */
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class CallRateDialogModel : DialogModel
    {
        public const string ID = "CallRateDialogId";
        public const string DismissButtonId = "dismiss";
        public const string RateButtonId = "rate";

        private static DialogModelBuilder _builder;

        private ICallRatingController _controller;
        private int _callId;

        public override string Tag => nameof(CallRateDialogModel);

        /// <summary>
        /// 0 means nothing was chosen; Rate sends only when both this and CallQuality are above 0.
        /// </summary>
        public int Rating { get; set; }

        public int CallQuality { get; set; }

        public static CallRateDialogModel GetOrCreate()
        {
            if (_builder == null)
            {
                _builder = DialogModelBuilder.Create(id: ID)
                    .SetPriority(4)
                    .SetCancelable(false)
                    .SetTitle("Rate your Experience")
                    .AddButton(new ButtonData { Id = DismissButtonId, Label = "Dismiss", Positivity = -1 })
                    .AddButton(new ButtonData { Id = RateButtonId, Label = "Rate", Positivity = 1 });
            }

            return DialogModelFactory.GetOrCreate<CallRateDialogModel>(_builder);
        }

        public void Show(int callId, ICallRatingController controller)
        {
            _controller = controller;
            _callId = callId;

            Schedule();
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            if (button.Id == DismissButtonId)
            {
                _controller.DismissRating(_callId);
            }
            else if (button.Id == RateButtonId)
            {
                // With Rating 4 and CallQuality 0 nothing is sent, yet the click still returns
                // true, as Dismiss does.
                if (Rating > 0 && CallQuality > 0)
                {
                    _controller.SendRating(_callId, CallQuality, Rating);
                }
            }

            return true;
        }
    }
}
