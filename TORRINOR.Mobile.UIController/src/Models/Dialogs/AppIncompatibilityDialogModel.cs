/*
 * Shows an update-available dialog that names the app market, with a Cancel button and an Update
 * button that opens the current app's details in that market. The builder is created once, kept in
 * a static field and passed to DialogModelFactory.GetOrCreate on every call. Show must run before
 * any click is handled, because OnButtonClick uses the market that Show stores and returns the
 * cancelable flag that Show sets.
 */
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class AppIncompatibilityDialogModel : DialogModel
    {
        public const string ID = "AppIncompatibilityDialogID";
        public const string CancelButtonId = "cancel";
        public const string UpdateButtonId = "update";

        private static DialogModelBuilder _builder;

        private IAppsMarket _market;
        private bool _isCancelable;

        public override string Tag => nameof(AppIncompatibilityDialogModel);

        public static AppIncompatibilityDialogModel GetOrCreate()
        {
            if (_builder == null)
            {
                _builder = DialogModelBuilder.Create(id: ID)
                    .SetPriority(1)
                    .SetCancelable()
                    .AddButton(new ButtonData { Id = CancelButtonId, Label = "Cancel", Positivity = -1 })
                    .AddButton(new ButtonData { Id = UpdateButtonId, Label = "Update", Positivity = 1 });
            }

            return DialogModelFactory.GetOrCreate<AppIncompatibilityDialogModel>(_builder);
        }

        public void Show(bool cancelable, IAppsMarket market)
        {
            _market = market;
            _isCancelable = cancelable;

            Title = "Update available";
            Message = $"A new version of the application is now available in {_market.MarketName}";

            // When cancelable is false, the Cancel button is hidden and Update is the only visible
            // choice.
            GetButton(CancelButtonId).Visible = _isCancelable;

            this.Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();
            _market = null;
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            // Disabled buttons are ignored; Update opens the market page, and Cancel does nothing
            // beyond the returned value.
            if (button.Enabled)
            {
                if (button.Id == UpdateButtonId)
                {
                    _market.OpenCurrentAppDetails();
                }
            }

            // Returns the cancelable flag from Show rather than true, so a non-cancelable prompt
            // reports false even after Update.
            return _isCancelable;
        }
    }
}
