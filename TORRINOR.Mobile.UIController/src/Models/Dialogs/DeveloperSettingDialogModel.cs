/*
 * Lets a developer choose the server URL and see the app version, backed by a
 * DeveloperSettingsViewModel. Show creates a new view model through ModelFactory each time before
 * scheduling, and Dispose sets it back to null. ServerUrl, AppVersion and the Set*Url methods read
 * that view model without a null check, so they need Show to have run first. The preset methods
 * change the URL inside the view model; OK then calls the view model's Save, while Cancel does
 * not.
 */
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Factories;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class DeveloperSettingDialogModel : DialogModel
    {
        public const string ID = "DeveloperSettingsDialogId";
        public const string OkButtonId = "ok";
        public const string CancelButtonId = "cancel";

        private static DialogModelBuilder _builder;
        /// <summary>
        /// Replaced on every Show, so edits from an earlier showing are not carried over.
        /// </summary>
        private DeveloperSettingsViewModel _viewModel;

        public override string Tag => nameof(DeveloperSettingDialogModel);

        public static DeveloperSettingDialogModel GetOrCreate()
        {
            if (_builder == null)
            {
                _builder = DialogModelBuilder.Create(id: ID)
                    .SetPriority(1)
                    .SetCancelable()
                    .SetTitle("Choose server")
                    .AddButton(new ButtonData { Id = CancelButtonId, Label = "Cancel", Positivity = 0 })
                    .AddButton(new ButtonData { Id = OkButtonId, Label = "OK", Positivity = 1 });
            }

            return DialogModelFactory.GetOrCreate<DeveloperSettingDialogModel>(_builder);
        }

        /// <summary>
        /// The setter ignores an unchanged value; otherwise it writes the URL into the view model
        /// and raises a property change for the view.
        /// </summary>
        public string ServerUrl
        {
            get => _viewModel.Url;
            set
            {
                if (_viewModel.Url == value) return;

                _viewModel.Url = value;
                this.OnPropertyChanged();
            }
        }

        public string AppVersion => _viewModel.Version;

        public void Show()
        {
            _viewModel = ModelFactory.Create<DeveloperSettingsViewModel>();

            this.Schedule();
        }

        /// <summary>
        /// Changes the URL inside the view model; this method raises no property change itself.
        /// </summary>
        public void SetProductionUrl()
        {
            _viewModel.ChangeUrlToProduction();
        }

        public void SetQAUrl()
        {
            _viewModel.ChangeUrlToQA();
        }

        public void SetStagingUrl()
        {
            _viewModel.ChangeUrlToStaging();
        }

        public override void Dispose()
        {
            base.Dispose();
            _viewModel = null;
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            if (button.Id == OkButtonId)
            {
                // Only OK calls Save, so URL changes made while the dialog was open are saved only
                // on OK; Cancel returns true without saving.
                _viewModel.Save();
            }

            return true;
        }
    }
}
