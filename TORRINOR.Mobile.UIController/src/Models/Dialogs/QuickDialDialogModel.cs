/*
 * Dialog that asks which interpreter gender to request and whether to place an audio or a video
 * call for a quick-dial entry. GetOrCreate builds the button layout once in a static builder and
 * gets the instance from DialogModelFactory. Show must be called next: it stores the callback and
 * the entry, fills the title, sets button state for the device type, rebuilds the gender list and
 * schedules the dialog. A click on Audio or Video invokes the callback with the entry, the
 * selected gender and a flag that is true for video, and Dispose drops both references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.QuickDial;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class QuickDialDialogModel : DialogModel
    {
        public const string ID = "QuickDialDialogId";
        public const string AudioButtonId = "audio_call";
        public const string VideoButtonId = "video_call";
        public const string CancelButtonId = "cancel";

        /// <summary>
        /// Created on the first GetOrCreate and reused for every later call, so its title, message
        /// and buttons are fixed for the lifetime of the type.
        /// </summary>
        static DialogModelBuilder _builder;

        public static QuickDialDialogModel GetOrCreate()
        {
            if (_builder == null)
            {
                _builder = DialogModelBuilder.Create(ID)
                    .SetPriority(2)
                    .SetCancelable(true)
                    .SetTitle("Dial")
                    .SetMessage("Select interpreter gender")
                    .AddButton(new ButtonData() {Id = AudioButtonId, Label = "Audio", Positivity = -1})
                    .AddButton(new ButtonData() {Id = VideoButtonId, Label = "Video", Positivity = 1});
            }

            return DialogModelFactory.GetOrCreate<QuickDialDialogModel>(_builder);
        }

        #region Properties

        /// <summary>
        /// Both fields are set by Show, read by OnButtonClick and cleared by Dispose.
        /// </summary>
        Action<QuickDialInfoModel, GenderToCallEnum, bool> _makeCall;
        QuickDialInfoModel _quickDialInfo;

        #endregion
        #region DialogModel methods' implementations

        public override string Tag => "QuickDialDialogModel";
        #endregion
        
        public GenderToCallSelectionListItemModel SelectedGender { get; set; }
        public IList<GenderToCallSelectionListItemModel> Genders { get; private set; }

        public void Show(QuickDialInfoModel quickDialInfo, Action<QuickDialInfoModel, GenderToCallEnum, bool> makeCall)
        {
            _makeCall = makeCall;
            _quickDialInfo = quickDialInfo;

            // The title holds the two languages' English names and, on a second line, the service
            // type name when one is present. Language1 and Language2 must be non-null.
            Title = $"Call {quickDialInfo.Language1.EnglishName} > {quickDialInfo.Language2.EnglishName}\n{quickDialInfo.ServiceType?.Name}";
            Message = "Select interpreter gender";

            // On Android and iOS, disallowed call buttons are hidden. On any other device type
            // they stay visible but disabled.
            if (ApplicationSettings.DeviceType == DeviceType.Android || ApplicationSettings.DeviceType == DeviceType.IOS)
            {
                GetButton(AudioButtonId).Visible = quickDialInfo.AudioAllowed;
                GetButton(VideoButtonId).Visible = quickDialInfo.VideoAllowed;

                // When Audio is hidden, Video takes Positivity -1, the value the Audio button was
                // built with.
                if (!quickDialInfo.AudioAllowed)
                    GetButton(VideoButtonId).Positivity = -1;
            }
            else
            {
                GetButton(AudioButtonId).Enabled = quickDialInfo.AudioAllowed;
                GetButton(VideoButtonId).Enabled = quickDialInfo.VideoAllowed;
            }

            // One list item for every GenderToCallEnum value, rebuilt on each Show. The default
            // selection is NoPreference.
            Genders = Enum.GetValues(typeof(GenderToCallEnum)).Cast<GenderToCallEnum>().Select(x => new GenderToCallSelectionListItemModel(x)).ToList();
            SelectedGender = Genders.FirstOrDefault(x => x.GenderToCall == GenderToCallEnum.NoPreference);
            Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();

            _makeCall = null;
            _quickDialInfo = null;
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            // Cancel and any other button invoke nothing. The last argument is true only for
            // Video, and SelectedGender must be non-null when a call button is clicked.
            if (button.Id == AudioButtonId || button.Id == VideoButtonId)
                _makeCall?.Invoke(_quickDialInfo, SelectedGender.GenderToCall, button.Id == VideoButtonId);

            return true;
        }
    }
}
