/*
 * Shows an appointment's details as read-only labels, each showing either its value or, when the
 * view model marks its privacy key hidden, a privacy placeholder in its place. The view model
 * comes from the host through the provider interface, once on attach and again after the activity
 * is created, and is dropped on destroy and detach. OnCreateView looks up every label, placeholder
 * and row and hooks four phone rows to the dialer. OnStart and Refresh both run UpdateUI, which
 * rewrites every label and then grows, shrinks and refills the custom-field rows appended to the
 * content container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Screens.Appointment.Interfaces;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.UIController.Models.Appointment;
using Fragment = Android.Support.V4.App.Fragment;

namespace TORRINOR.Mobile.Android.Screens.Appointment
{
    /// <summary>
    /// Implements IRefreshable so code holding the fragment can redraw it through Refresh without
    /// waiting for OnStart. Every view field below is assigned in OnCreateView and is not cleared
    /// when the view is destroyed, so it refers to the last hierarchy that was created.
    /// </summary>
    public class AppointmentInfoDetailsFragment : Fragment, IRefreshable
    {
        #region UI Elements
        /// <summary>
        /// Custom-field rows that were added to _content, kept in the same order as
        /// ViewModel.CustomFields so that row i shows field i. UpdateCustomFieldsRows adds and
        /// removes rows only at the end of this list, so every row from index 0 up to the field
        /// count is reused and refilled on each pass.
        /// </summary>
        private IList<View> _customFieldsRows = new List<View>();
        /// <summary>
        /// Container that the custom-field rows are appended to, after whatever children it already
        /// holds from the layout.
        /// </summary>
        private LinearLayoutCompat _content;
        private TextView _lblSubject;
        /// <summary>
        /// Each value label has a matching placeholder layout, and UpdateUI makes exactly one of
        /// the pair visible: the placeholder when the field's privacy key is hidden, otherwise the
        /// label.
        /// </summary>
        private LinearLayoutCompat _lblSubjectPrivacy;
        private TextView _lblDescription;
        private LinearLayoutCompat _lblDescriptionPrivacy;
        private TextView _lblPriority;
        private LinearLayoutCompat _lblPriorityPrivacy;
        private TextView _lblCommunicationType;
        private LinearLayoutCompat _lblCommunicationTypePrivacy;
        private TextView _lblRecordId;
        private LinearLayoutCompat _lblRecordIdPrivacy;
        private TextView _lblGenderPreference;
        private LinearLayoutCompat _lblGenderPreferencePrivacy;
        private TextView _lblOtherInterpreters;
        private LinearLayoutCompat _lblOtherInterpretersPrivacy;
        private TextView _lblConsumerType;
        private LinearLayoutCompat _lblConsumerTypePrivacy;
        /// <summary>
        /// The tr fields are whole rows that hold a caption, a value and a placeholder together.
        /// They are hidden as a unit when the consumer is not a person, or, for the incident date,
        /// legal guardian and contact phone rows, when the view model says the row does not apply.
        /// </summary>
        private View _trFirstName;
        private TextView _lblFirstName;
        private LinearLayoutCompat _lblFirstNamePrivacy;
        private View _trLastName;
        private TextView _lblLastName;
        private LinearLayoutCompat _lblLastNamePrivacy;
        private View _trConsumerCanContact;
        private TextView _lblConsumerCanContact;
        private LinearLayoutCompat _lblConsumerCanContactPrivacy;
        private View _trConsumerHomePhone;
        private TextView _lblConsumerHomePhone;
        private LinearLayoutCompat _lblConsumerHomePhonePrivacy;
        private View _trConsumerMobilePhone;
        private TextView _lblConsumerMobilePhone;
        private LinearLayoutCompat _lblConsumerMobilePhonePrivacy;
        private View _trConsumerDateOfBirth;
        private TextView _lblConsumerDateOfBirth;
        private LinearLayoutCompat _lblConsumerDateOfBirthPrivacy;
        private View _trConsumerGender;
        private TextView _lblConsumerGender;
        private LinearLayoutCompat _lblConsumerGenderPrivacy;
        private View _trConsumerId;
        private TextView _lblConsumerId;
        private LinearLayoutCompat _lblConsumerIdPrivacy;
        private View _trConsumerEmployer;
        private TextView _lblConsumerEmployer;
        private LinearLayoutCompat _lblConsumerEmployerPrivacy;
        private View _trConsumerMrn;
        private TextView _lblConsumerMrn;
        private LinearLayoutCompat _lblConsumerMrnPrivacy;
        private View _trConsumerPmi;
        private TextView _lblConsumerPmi;
        private LinearLayoutCompat _lblConsumerPmiPrivacy;
        private View _trConsumerLocation;
        private TextView _lblConsumerLocation;
        private LinearLayoutCompat _lblConsumerLocationPrivacy;
        private View _trConsumerIncidentDate;
        private TextView _lblConsumerIncidentDate;
        private LinearLayoutCompat _lblConsumerIncidentDatePrivacy;
        private View _trConsumerLegalGuardian;
        private TextView _lblConsumerLegalGuardian;
        private LinearLayoutCompat _lblConsumerLegalGuardianPrivacy;
        private View _trConsumerContactPhone;
        private TextView _lblConsumerContactPhone;
        private LinearLayoutCompat _lblConsumerContactPhonePrivacy;
        private View _trRequestorPhone;
        private TextView _lblRequestorPhone;
        private LinearLayoutCompat _lblRequestorPhonePrivacy;
        private TextView _lblAddress2;
        private LinearLayoutCompat _lblAddress2Privacy;
        /// <summary>
        /// Visible only while there is at least one custom field, so it is not drawn above an empty
        /// custom section.
        /// </summary>
        private View _trCustomFormSeparator;
        #endregion

        /// <summary>
        /// Null before attachment, after OnDestroy or OnDetach, and whenever the provider returns
        /// no appointment view model. UpdateUI does nothing while it is null, and the tap handlers
        /// reach it through ?. so that a late tap does not throw.
        /// </summary>
        public TORRINOR.Mobile.UIController.Models.Appointment.AppointmentInfoDetailsViewModel ViewModel { get; private set; }

        #region Fragment lifecycle
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            // The view model is read only when the attaching context implements the provider. A
            // provider that returns null leaves ViewModel null through the ?. chain, while a
            // context that is not a provider leaves the previous value untouched.
            if (context is IAppointmentInfoViewModelProvider controller)
                ViewModel = controller.GetAppointmentInfoViewModel()?.DetailsViewModel;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Repeats the lookup against the host activity, so a view model the provider hands out
            // after attach still reaches this fragment before OnStart draws it.
            if (Activity is IAppointmentInfoViewModelProvider controller)
                ViewModel = controller.GetAppointmentInfoViewModel()?.DetailsViewModel;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Only finds views and wires taps; no data is shown here, because UpdateUI runs later from
        /// OnStart. Inflating with attachToRoot false leaves adding the root to the container to
        /// the fragment manager.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate UI
            View rootView = inflater.Inflate(Resource.Layout.fragment_appointment_info_details, container, false);
            #region Init UI elements
            _content = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.acontent);
            // When the view is recreated, the rows in this list still belong to the discarded
            // hierarchy. Clearing it makes the count differ from the field count, so
            // UpdateCustomFieldsRows builds fresh rows inside the new _content. Without the clear,
            // the counts could match and the new container would get no rows at all.
            _customFieldsRows.Clear();
            _lblSubject = rootView.FindViewById<TextView>(Resource.Id.lblSubject);
            _lblSubjectPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblSubjectPrivacy);
            // The caption is looked up inside this placeholder, not from the root, so it is the
            // text view belonging to the subject placeholder. It is filled with the privacy key's
            // description in title case. Only the subject and description placeholders get a
            // caption set in this method.
            var lblSubjectPrivacyTxt = _lblSubjectPrivacy.FindViewById<AppCompatTextView>(Resource.Id.lblPrivacyTxt);
            lblSubjectPrivacyTxt.Text = AppointmentPrivacyPropertyEnum.Subject.Description().ToTitleCase();
            _lblDescription = rootView.FindViewById<TextView>(Resource.Id.lblDescription);
            _lblDescriptionPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblDescriptionPrivacy);
            var lblDescriptionPrivacyTxt = _lblDescriptionPrivacy.FindViewById<AppCompatTextView>(Resource.Id.lblPrivacyTxt);
            lblDescriptionPrivacyTxt.Text = AppointmentPrivacyPropertyEnum.Description.Description().ToTitleCase();
            _lblPriority = rootView.FindViewById<TextView>(Resource.Id.lblPriority);
            _lblPriorityPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblPriorityPrivacy);
            _lblCommunicationType = rootView.FindViewById<TextView>(Resource.Id.lblCommunicationType);
            _lblCommunicationTypePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblCommunicationTypePrivacy);
            _lblRecordId = rootView.FindViewById<TextView>(Resource.Id.lblRecordId);
            _lblRecordIdPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblRecordIdPrivacy);
            _lblGenderPreference = rootView.FindViewById<TextView>(Resource.Id.lblGenderPreference);
            _lblGenderPreferencePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblGenderPreferencePrivacy);
            _lblOtherInterpreters = rootView.FindViewById<TextView>(Resource.Id.lblOtherInterpreters);
            _lblOtherInterpretersPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblOtherInterpretersPrivacy);
            _lblConsumerType = rootView.FindViewById<TextView>(Resource.Id.lblConsumerType);
            _lblConsumerTypePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerTypePrivacy);
            _trFirstName = rootView.FindViewById<View>(Resource.Id.trFirstName);
            _lblFirstName = rootView.FindViewById<TextView>(Resource.Id.lblFirstName);
            _lblFirstNamePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblFirstNamePrivacy);
            _trLastName = rootView.FindViewById<View>(Resource.Id.trLastName);
            _lblLastName = rootView.FindViewById<TextView>(Resource.Id.lblLastName);
            _lblLastNamePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblLastNamePrivacy);
            _trConsumerCanContact = rootView.FindViewById<View>(Resource.Id.trConsumerCanContact);
            _lblConsumerCanContact = rootView.FindViewById<TextView>(Resource.Id.lblConsumerCanContact);
            _lblConsumerCanContactPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerCanContactPrivacy);
            _trConsumerHomePhone = rootView.FindViewById<View>(Resource.Id.trConsumerHomePhone);
            _lblConsumerHomePhone = rootView.FindViewById<TextView>(Resource.Id.lblConsumerHomePhone);
            _lblConsumerHomePhonePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerHomePhonePrivacy);
            // The tap goes to the whole row, not just the number label, so the row reacts even
            // while the placeholder is showing. The handler itself refuses to dial a hidden or
            // too-short number. Each subscription made here is undone in OnDestroyView.
            _trConsumerHomePhone.Click += ConsumerHomePhoneOnClick;
            _trConsumerMobilePhone = rootView.FindViewById<View>(Resource.Id.trConsumerMobilePhone);
            _lblConsumerMobilePhone = rootView.FindViewById<TextView>(Resource.Id.lblConsumerMobilePhone);
            _lblConsumerMobilePhonePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerMobilePhonePrivacy);
            _trConsumerMobilePhone.Click += ConsumerMobilePhoneOnClick;
            _trConsumerDateOfBirth = rootView.FindViewById<View>(Resource.Id.trConsumerDateOfBirth);
            _lblConsumerDateOfBirth = rootView.FindViewById<TextView>(Resource.Id.lblConsumerDateOfBirth);
            _lblConsumerDateOfBirthPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerDateOfBirthPrivacy);
            _trConsumerGender = rootView.FindViewById<View>(Resource.Id.trConsumerGender);
            _lblConsumerGender = rootView.FindViewById<TextView>(Resource.Id.lblConsumerGender);
            _lblConsumerGenderPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerGenderPrivacy);
            _trConsumerId = rootView.FindViewById<View>(Resource.Id.trConsumerId);
            _lblConsumerId = rootView.FindViewById<TextView>(Resource.Id.lblConsumerId);
            _lblConsumerIdPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerIdPrivacy);
            _trConsumerEmployer = rootView.FindViewById<View>(Resource.Id.trConsumerEmployer);
            _lblConsumerEmployer = rootView.FindViewById<TextView>(Resource.Id.lblConsumerEmployer);
            _lblConsumerEmployerPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerEmployerPrivacy);
            _trConsumerMrn = rootView.FindViewById<View>(Resource.Id.trConsumerMrn);
            _lblConsumerMrn = rootView.FindViewById<TextView>(Resource.Id.lblConsumerMrn);
            _lblConsumerMrnPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerMrnPrivacy);
            _trConsumerPmi = rootView.FindViewById<View>(Resource.Id.trConsumerPmi);
            _lblConsumerPmi = rootView.FindViewById<TextView>(Resource.Id.lblConsumerPmi);
            _lblConsumerPmiPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerPmiPrivacy);
            _trConsumerLocation = rootView.FindViewById<View>(Resource.Id.trConsumerLocation);
            _lblConsumerLocation = rootView.FindViewById<TextView>(Resource.Id.lblConsumerLocation);
            _lblConsumerLocationPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerLocationPrivacy);
            _trConsumerIncidentDate = rootView.FindViewById<View>(Resource.Id.trConsumerIncidentDate);
            _lblConsumerIncidentDate = rootView.FindViewById<TextView>(Resource.Id.lblConsumerIncidentDate);
            _lblConsumerIncidentDatePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerIncidentDatePrivacy);
            _trConsumerLegalGuardian = rootView.FindViewById<View>(Resource.Id.trConsumerLegalGuardian);
            _lblConsumerLegalGuardian = rootView.FindViewById<TextView>(Resource.Id.lblConsumerLegalGuardian);
            _lblConsumerLegalGuardianPrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerLegalGuardianPrivacy);
            _trConsumerContactPhone = rootView.FindViewById<View>(Resource.Id.trConsumerContactPhone);
            _lblConsumerContactPhone = rootView.FindViewById<TextView>(Resource.Id.lblConsumerContactPhone);
            _lblConsumerContactPhonePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblConsumerContactPhonePrivacy);
            // Same row-level tap wiring as the home and mobile phone rows, checked against the
            // ConsumerContactPhone privacy key in its handler.
            _trConsumerContactPhone.Click += ConsumerContactPhoneOnClick;
            _trRequestorPhone = rootView.FindViewById<View>(Resource.Id.trRequestorPhone);
            _lblRequestorPhone = rootView.FindViewById<TextView>(Resource.Id.lblRequestorPhone);
            _lblRequestorPhonePrivacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblRequestorPhonePrivacy);
            // Unlike the three consumer phone rows, this row is not among those UpdateUI hides for
            // a consumer who is not a person, so it stays tappable in both cases.
            _trRequestorPhone.Click += RequestorPhoneOnClick;
            _lblAddress2 = rootView.FindViewById<TextView>(Resource.Id.lblAddress2);
            _lblAddress2Privacy = rootView.FindViewById<LinearLayoutCompat>(Resource.Id.lblAddress2Privacy);
            // The non-generic lookup returns a plain View, which is enough because only its
            // visibility is ever changed.
            _trCustomFormSeparator = rootView.FindViewById(Resource.Id.trCustomFormSeparator);
            #endregion
            return rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Redraws every time the fragment becomes started, so changes made to the view model
            // while the fragment was stopped appear when it comes back.
            UpdateUI();
        }

        /// <summary>
        /// Detaches the four tap handlers that OnCreateView attached, so the handlers no longer
        /// hold this fragment through views that are being discarded. The null checks cover the
        /// case where the view was never created.
        /// </summary>
        public override void OnDestroyView()
        {
            if (_trConsumerHomePhone != null)
                _trConsumerHomePhone.Click -= ConsumerHomePhoneOnClick;
            if (_trConsumerMobilePhone != null)
                _trConsumerMobilePhone.Click -= ConsumerMobilePhoneOnClick;
            if (_trConsumerContactPhone != null)
                _trConsumerContactPhone.Click -= ConsumerContactPhoneOnClick;
            if (_trRequestorPhone != null)
                _trRequestorPhone.Click -= RequestorPhoneOnClick;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            // Releases the view model at the end of the fragment's life. OnDetach clears it as
            // well, and OnAttach fetches a fresh one if the fragment is attached again.
            ViewModel = null;
            base.OnDestroy();
        }
        #endregion

        public void Refresh()
        {
            // Lets callers redraw on demand after the view model has changed; it goes through the
            // same UpdateUI path as OnStart.
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Until a view model exists, every label keeps the text from the layout or from a
            // previous pass.
            if (ViewModel == null)
                return;

            #region SubjectLabel
            // Every field below follows the same pattern. If the privacy key appears in
            // HiddenPrivacyProperties, the text is cleared, the label is hidden and the
            // placeholder is shown. Otherwise the value is shown, with "-" standing in for null,
            // and the placeholder is hidden.
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.Subject))
            {
                // The text is cleared as well as hidden, so the previous value does not stay
                // inside the view while the placeholder is up.
                _lblSubject.Text = null;
                _lblSubject.Visibility = ViewStates.Gone;
                _lblSubjectPrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                // "-" replaces only null; an empty string is shown as it is and leaves the label
                // blank.
                _lblSubject.Text = ViewModel.Subject ?? "-";
                _lblSubject.Visibility = ViewStates.Visible;
                _lblSubjectPrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region DescriptionLabel
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.Description))
            {
                _lblDescription.Text = null;
                _lblDescription.Visibility = ViewStates.Gone;
                _lblDescriptionPrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblDescription.Text = ViewModel.Description ?? "-";
                _lblDescription.Visibility = ViewStates.Visible;
                _lblDescriptionPrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region PriorityLabel
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.Priority))
            {
                _lblPriority.Text = null;
                _lblPriority.Visibility = ViewStates.Gone;
                _lblPriorityPrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                // Shows the enum value's Description() in title case. If Description() returns
                // null, the ?. skips ToTitleCase and the ?? falls back to "-".
                _lblPriority.Text = ViewModel.Priority.Description()?.ToTitleCase() ?? "-";
                _lblPriority.Visibility = ViewStates.Visible;
                _lblPriorityPrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region CommunicationTypeLabel
            // The communication type label is governed by the TranslationType privacy key; no key
            // named after communication type is used.
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.TranslationType))
            {
                _lblCommunicationType.Text = null;
                _lblCommunicationType.Visibility = ViewStates.Gone;
                _lblCommunicationTypePrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblCommunicationType.Text = ViewModel.CommunicationType.Description()?.ToTitleCase() ?? "-";
                _lblCommunicationType.Visibility = ViewStates.Visible;
                _lblCommunicationTypePrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region RecordIdLabel
            _lblRecordId.Text = ViewModel.RecordId;
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.RecordId))
            {
                _lblRecordId.Text = null;
                _lblRecordId.Visibility = ViewStates.Gone;
                _lblRecordIdPrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblRecordId.Text = ViewModel.RecordId ?? "-";
                _lblRecordId.Visibility = ViewStates.Visible;
                _lblRecordIdPrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region GenderPreferenceLabel
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.GenderPreference))
            {
                _lblGenderPreference.Text = null;
                _lblGenderPreference.Visibility = ViewStates.Gone;
                _lblGenderPreferencePrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblGenderPreference.Text = ViewModel.GenderPreference.Description()?.ToTitleCase() ?? "-";
                _lblGenderPreference.Visibility = ViewStates.Visible;
                _lblGenderPreferencePrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region OtherInterepreters
            // The Interpreters key hides the whole list at once. When it is shown,
            // OtherInterpreters puts one name on each line, or "-" when there are none.
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.Interpreters))
            {
                _lblOtherInterpreters.Text = null;
                _lblOtherInterpreters.Visibility = ViewStates.Gone;
                _lblOtherInterpretersPrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblOtherInterpreters.Text = OtherInterpreters(ViewModel.OtherInterpreters);
                _lblOtherInterpreters.Visibility = ViewStates.Visible;
                _lblOtherInterpretersPrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region ConsumerTypeLabel
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerType))
            {
                _lblConsumerType.Text = null;
                _lblConsumerType.Visibility = ViewStates.Gone;
                _lblConsumerTypePrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblConsumerType.Text = ViewModel.ConsumerType ?? "-";
                _lblConsumerType.Visibility = ViewStates.Visible;
                _lblConsumerTypePrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region ConsumerLabels
            // Consumers who are persons show the fifteen consumer rows; any other consumer gets
            // all of them hidden in the else branch. Here every row is first set visible so that
            // the three optional rows below can turn themselves off again. Reversing that order
            // would let the blanket assignment undo their Gone.
            if (ViewModel.ConsumerIsPerson)
            {
                // The chained assignment gives all fifteen rows the same Visible value, evaluated
                // from right to left.
                _trFirstName.Visibility = _trLastName.Visibility = _trConsumerCanContact.Visibility =
                _trConsumerHomePhone.Visibility = _trConsumerMobilePhone.Visibility = _trConsumerDateOfBirth.Visibility =
                _trConsumerGender.Visibility = _trConsumerId.Visibility = _trConsumerEmployer.Visibility =
                _trConsumerMrn.Visibility = _trConsumerPmi.Visibility = _trConsumerLocation.Visibility =
                _trConsumerIncidentDate.Visibility = _trConsumerLegalGuardian.Visibility = _trConsumerContactPhone.Visibility = ViewStates.Visible;

                #region FirstName
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerFirstName))
                {
                    _lblFirstName.Text = null;
                    _lblFirstName.Visibility = ViewStates.Gone;
                    _lblFirstNamePrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblFirstName.Text = ViewModel.ConsumerFirstName ?? "-";
                    _lblFirstName.Visibility = ViewStates.Visible;
                    _lblFirstNamePrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region LastName
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerLastName))
                {
                    _lblLastName.Text = null;
                    _lblLastName.Visibility = ViewStates.Gone;
                    _lblLastNamePrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblLastName.Text = ViewModel.ConsumerLastName ?? "-";
                    _lblLastName.Visibility = ViewStates.Visible;
                    _lblLastNamePrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerCanContact
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerCanContact))
                {
                    _lblConsumerCanContact.Text = null;
                    _lblConsumerCanContact.Visibility = ViewStates.Gone;
                    _lblConsumerCanContactPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerCanContact.Text = ViewModel.ConsumerCanContact ?? "-";
                    _lblConsumerCanContact.Visibility = ViewStates.Visible;
                    _lblConsumerCanContactPrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerHomePhone
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerHomeNumber))
                {
                    _lblConsumerHomePhone.Text = null;
                    _lblConsumerHomePhone.Visibility = ViewStates.Gone;
                    _lblConsumerHomePhonePrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    // The phone fields use the IsNullOrEmpty check instead of ??, so an empty
                    // string also shows "-". For example, ConsumerHomePhone "" gives "-", whereas
                    // ConsumerGender "" would leave its label blank.
                    _lblConsumerHomePhone.Text = ViewModel.ConsumerHomePhone.IsNullOrEmpty() ? "-" : ViewModel.ConsumerHomePhone;
                    _lblConsumerHomePhone.Visibility = ViewStates.Visible;
                    _lblConsumerHomePhonePrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerMobilePhone
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerMobileNumber))
                {
                    _lblConsumerMobilePhone.Text = null;
                    _lblConsumerMobilePhone.Visibility = ViewStates.Gone;
                    _lblConsumerMobilePhonePrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerMobilePhone.Text = ViewModel.ConsumerMobilePhone.IsNullOrEmpty() ? "-" : ViewModel.ConsumerMobilePhone;
                    _lblConsumerMobilePhone.Visibility = ViewStates.Visible;
                    _lblConsumerMobilePhonePrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerBirthDate
                // The privacy key is ConsumerBirthDay, and ConsumerBirthDate is taken as a
                // ready-made string, so this fragment does no date formatting.
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerBirthDay))
                {
                    _lblConsumerDateOfBirth.Text = null;
                    _lblConsumerDateOfBirth.Visibility = ViewStates.Gone;
                    _lblConsumerDateOfBirthPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerDateOfBirth.Text = ViewModel.ConsumerBirthDate ?? "-";
                    _lblConsumerDateOfBirth.Visibility = ViewStates.Visible;
                    _lblConsumerDateOfBirthPrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerGender
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerGender))
                {
                    _lblConsumerGender.Text = null;
                    _lblConsumerGender.Visibility = ViewStates.Gone;
                    _lblConsumerGenderPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerGender.Text = ViewModel.ConsumerGender ?? "-";
                    _lblConsumerGender.Visibility = ViewStates.Visible;
                    _lblConsumerGenderPrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region FileNumber
                // The privacy key is ConsumerId while the value comes from ConsumerFileId.
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerId))
                {
                    _lblConsumerId.Text = null;
                    _lblConsumerId.Visibility = ViewStates.Gone;
                    _lblConsumerIdPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerId.Text = ViewModel.ConsumerFileId ?? "-";
                    _lblConsumerId.Visibility = ViewStates.Visible;
                    _lblConsumerIdPrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerEmployer
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerEmployer))
                {
                    _lblConsumerEmployer.Text = null;
                    _lblConsumerEmployer.Visibility = ViewStates.Gone;
                    _lblConsumerEmployerPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerEmployer.Text = ViewModel.ConsumerEmployer ?? "-";
                    _lblConsumerEmployer.Visibility = ViewStates.Visible;
                    _lblConsumerEmployerPrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerMrn
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerMrn))
                {
                    _lblConsumerMrn.Text = null;
                    _lblConsumerMrn.Visibility = ViewStates.Gone;
                    _lblConsumerMrnPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerMrn.Text = ViewModel.ConsumerMrn ?? "-";
                    _lblConsumerMrn.Visibility = ViewStates.Visible;
                    _lblConsumerMrnPrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerPmi
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerPmi))
                {
                    _lblConsumerPmi.Text = null;
                    _lblConsumerPmi.Visibility = ViewStates.Gone;
                    _lblConsumerPmiPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerPmi.Text = ViewModel.ConsumerPmi ?? "-";
                    _lblConsumerPmi.Visibility = ViewStates.Visible;
                    _lblConsumerPmiPrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerLocation
                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerLocation))
                {
                    _lblConsumerLocation.Text = null;
                    _lblConsumerLocation.Visibility = ViewStates.Gone;
                    _lblConsumerLocationPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    _lblConsumerLocation.Text = ViewModel.ConsumerLocation ?? "-";
                    _lblConsumerLocation.Visibility = ViewStates.Visible;
                    _lblConsumerLocationPrivacy.Visibility = ViewStates.Gone;
                }
                #endregion

                #region ConsumerIncidentDate
                // This row is optional. When the flag is false the row is hidden and its label and
                // placeholder are not touched, so they keep whatever an earlier pass left in them
                // behind the hidden row.
                if (ViewModel.ConsumerIncidentDateIsVisible)
                {
                    if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerIncidentDate))
                    {
                        _lblConsumerIncidentDate.Text = null;
                        _lblConsumerIncidentDate.Visibility = ViewStates.Gone;
                        _lblConsumerIncidentDatePrivacy.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _lblConsumerIncidentDate.Text = ViewModel.ConsumerIncidentDate ?? "-";
                        _lblConsumerIncidentDate.Visibility = ViewStates.Visible;
                        _lblConsumerIncidentDatePrivacy.Visibility = ViewStates.Gone;
                    }
                }
                else
                    _trConsumerIncidentDate.Visibility = ViewStates.Gone;
                #endregion

                #region ConsumerLegalGuardian
                // Optional row handled the same way as the incident date, driven by its own
                // visibility flag and privacy key.
                if (ViewModel.ConsumerLegalGuardianIsVisible)
                {
                    if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerLegalGuardian))
                    {
                        _lblConsumerLegalGuardian.Text = null;
                        _lblConsumerLegalGuardian.Visibility = ViewStates.Gone;
                        _lblConsumerLegalGuardianPrivacy.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _lblConsumerLegalGuardian.Text = ViewModel.ConsumerLegalGuardian ?? "-";
                        _lblConsumerLegalGuardian.Visibility = ViewStates.Visible;
                        _lblConsumerLegalGuardianPrivacy.Visibility = ViewStates.Gone;
                    }
                }
                else
                    _trConsumerLegalGuardian.Visibility = ViewStates.Gone;
                #endregion

                #region ConsumerPhone
                // Optional row handled the same way as the incident date. Note that the contact
                // phone shows "-" only for null, unlike the home and mobile phones.
                if (ViewModel.ConsumerContactPhoneIsVisible)
                {
                    if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerContactPhone))
                    {
                        _lblConsumerContactPhone.Text = null;
                        _lblConsumerContactPhone.Visibility = ViewStates.Gone;
                        _lblConsumerContactPhonePrivacy.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _lblConsumerContactPhone.Text = ViewModel.ConsumerContactPhone ?? "-";
                        _lblConsumerContactPhone.Visibility = ViewStates.Visible;
                        _lblConsumerContactPhonePrivacy.Visibility = ViewStates.Gone;
                    }
                }
                else
                    _trConsumerContactPhone.Visibility = ViewStates.Gone;
                #endregion
            }
            else
            {
                // For a consumer who is not a person, the rows are hidden but their labels are not
                // rewritten, so stale text from an earlier pass sits behind the Gone rows until a
                // later pass shows them again.
                _trFirstName.Visibility = _trLastName.Visibility = _trConsumerCanContact.Visibility =
                    _trConsumerHomePhone.Visibility = _trConsumerMobilePhone.Visibility = _trConsumerDateOfBirth.Visibility =
                        _trConsumerGender.Visibility = _trConsumerId.Visibility = _trConsumerEmployer.Visibility =
                            _trConsumerMrn.Visibility = _trConsumerPmi.Visibility = _trConsumerLocation.Visibility =
                                _trConsumerIncidentDate.Visibility = _trConsumerLegalGuardian.Visibility = _trConsumerContactPhone.Visibility = ViewStates.Gone;
            }
            #endregion
            #region RequestorPhone
            // The requestor phone is governed by the ClientNumber privacy key, and the same key is
            // checked again in RequestorPhoneOnClick.
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ClientNumber))
            {
                _lblRequestorPhone.Text = null;
                _lblRequestorPhone.Visibility = ViewStates.Gone;
                _lblRequestorPhonePrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                // Empty as well as null shows "-", matching the consumer home and mobile phone
                // labels.
                _lblRequestorPhone.Text = ViewModel.RequestorPhone.IsNullOrEmpty() ? "-" : ViewModel.RequestorPhone;
                _lblRequestorPhone.Visibility = ViewStates.Visible;
                _lblRequestorPhonePrivacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region LocationAddress2
            // The privacy key for this label is Location, while the value comes from
            // AddressLine2.
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.Location))
            {
                _lblAddress2.Text = null;
                _lblAddress2.Visibility = ViewStates.Gone;
                _lblAddress2Privacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblAddress2.Text = ViewModel.AddressLine2 ?? "-";
                _lblAddress2.Visibility = ViewStates.Visible;
                _lblAddress2Privacy.Visibility = ViewStates.Gone;
            }
            #endregion

            #region CustomFields
            // A null CustomFields makes Count a null int?, and null > 0 is false, so the separator
            // is hidden both for a null list and for an empty one.
            _trCustomFormSeparator.Visibility = ViewModel.CustomFields?.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            // Runs after the separator is set, so both follow the same CustomFields count in one
            // pass.
            UpdateCustomFieldsRows();
            #endregion
        }

        /// <summary>
        /// Joins the interpreter names one per line, returning "-" for a null or empty list, so the
        /// label never ends up blank for lack of data.
        /// </summary>
        private string OtherInterpreters(IList<string> interpreters)
        {
            if (interpreters == null || interpreters.Count == 0)
                return "-";
            var result = new System.Text.StringBuilder();
            foreach (string interpreter in interpreters)
                result.AppendLine(interpreter);

            return result.ToString();
        }

        /// <summary>
        /// Brings the row count in line with the custom fields and then refills every row. A null
        /// list counts as zero and removes every row.
        /// </summary>
        private void UpdateCustomFieldsRows()
        {
            // A null list counts as zero rows.
            int rowsCount = ViewModel.CustomFields?.Count ?? 0;
            // Remembered so that the layout request at the end is made only when rows were added
            // or removed.
            bool rowsChanged = _customFieldsRows.Count != rowsCount;
            if (rowsChanged)
            {
                // The two loops only grow or shrink the tail of the list. For example, 2 rows and
                // 5 fields add 3 new rows; 5 rows and 2 fields remove the last 3; existing rows at
                // lower indexes are kept and refilled below.
                while (_customFieldsRows.Count < rowsCount)
                {
                    var item = CreateCustomFieldRow();
                    _customFieldsRows.Add(item);
                    _content.AddView(item);
                }
                while (_customFieldsRows.Count > rowsCount)
                {
                    // The row is removed from the container first, while the list still holds the
                    // reference to it, and only then dropped from the list.
                    _content.RemoveView(_customFieldsRows[_customFieldsRows.Count - 1]);
                    _customFieldsRows.RemoveAt(_customFieldsRows.Count - 1);
                }
            }
            // The loop body runs only when rowsCount is above zero, which can only happen when
            // CustomFields is not null, so the indexing below cannot hit a null list.
            for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
            {
                var rowView = _customFieldsRows[rowIndex];
                var fieldModel = ViewModel.CustomFields[rowIndex];

                // Every row comes from the same layout, so these ids are looked up inside the row
                // to reach that row's own views rather than those of another row.
                var lblLabel = rowView.FindViewById<TextView>(Resource.Id.lblLabel);
                var lblValue = rowView.FindViewById<TextView>(Resource.Id.lblValue);
                var lblPrivacy = rowView.FindViewById<View>(Resource.Id.trPrivacy);
                // The caption is always written, so a hidden field still shows its label next to
                // the placeholder.
                lblLabel.Text = fieldModel.Label;
                // Custom fields are hidden by their own id in HiddenFieldIds, not by a value of
                // the privacy key enum.
                if (ViewModel.HiddenFieldIds.Contains(fieldModel.Id))
                {
                    lblValue.Text = null;
                    lblValue.Visibility = ViewStates.Gone;
                    lblPrivacy.Visibility = ViewStates.Visible;
                }
                else
                {
                    lblValue.Text = fieldModel.Value;
                    lblValue.Visibility = ViewStates.Visible;
                    lblPrivacy.Visibility = ViewStates.Gone;
                }
            }
            // A layout pass is requested only when the row count changed; refilling existing rows
            // with new text does not take this path.
            if (rowsChanged)
                _content.ForceLayout();
        }

        /// <summary>
        /// Builds one detail row that fills the width, wraps its content in height and sits a small
        /// gap below the view before it.
        /// </summary>
        private LinearLayoutCompat CreateCustomFieldRow()
        {
            // Inflating with a null parent does not apply layout parameters from the layout root,
            // which is why the parameters are set explicitly below.
            var row = LayoutInflater.Inflate(Resource.Layout.i_form_block_detail_layout, null) as LinearLayoutCompat;
            LinearLayoutCompat.LayoutParams lp = new LinearLayoutCompat.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Converts 4 dp to pixels and truncates the result. At density 2.0 it gives 8 px, and
            // at density 2.625 it gives 10.5, cast to 10 px.
            int margin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4f, Resources.DisplayMetrics);
            lp.SetMargins(0, margin, 0, 0);
            row.LayoutParameters = lp;
            return row;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            // Drops the view model when the fragment leaves its host; OnAttach sets it again if
            // the fragment is attached anew.
            ViewModel = null;
        }

        private void DialNumber(string phoneNumber)
        {
            // ActionDial opens the dialer with the number filled in but does not place the call;
            // the user still has to confirm it.
            Intent dialIntent = new Intent(Intent.ActionDial);
            // The number is appended to "tel:" exactly as the view model holds it.
            dialIntent.SetData(global::Android.Net.Uri.Parse("tel:" + phoneNumber));
            StartActivity(dialIntent);
        }

        /// <summary>
        /// A tap dials only when the number is longer than one character, so a null number, an
        /// empty one or a one-character value such as "-" does nothing. The raw view model value is
        /// used, not the label text, and a field hidden for privacy is not dialed when its row is
        /// tapped.
        /// </summary>
        private void ConsumerContactPhoneOnClick(object sender, EventArgs e)
        {
            if (ViewModel?.ConsumerContactPhone?.Length > 1 && !ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerContactPhone))
                DialNumber(ViewModel.ConsumerContactPhone);
        }

        private void ConsumerMobilePhoneOnClick(object sender, EventArgs e)
        {
            // When the view model or the number is null, the ?. chain yields a null int?, and null
            // > 1 is false, so nothing happens. The mobile number is checked against the
            // ConsumerMobileNumber privacy key.
            if (ViewModel?.ConsumerMobilePhone?.Length > 1 && !ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerMobileNumber))
                DialNumber(ViewModel.ConsumerMobilePhone);
        }

        private void ConsumerHomePhoneOnClick(object sender, EventArgs e)
        {
            // Same checks as the mobile handler, using the home number and the ConsumerHomeNumber
            // privacy key.
            if (ViewModel?.ConsumerHomePhone?.Length > 1 && !ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerHomeNumber))
                DialNumber(ViewModel.ConsumerHomePhone);
        }

        private void RequestorPhoneOnClick(object sender, EventArgs e)
        {
            // Same checks using the requestor number, which is hidden through the ClientNumber
            // key, the key that also controls its label.
            if (ViewModel?.RequestorPhone?.Length > 1 && !ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ClientNumber))
                DialNumber(ViewModel.RequestorPhone);
        }
    }
}
