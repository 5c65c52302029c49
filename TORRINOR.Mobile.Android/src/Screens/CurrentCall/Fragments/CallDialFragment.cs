/*
 * Provides a bottom-sheet dial pad for entering a phone number with a country prefix, and raises
 * the Call event with the entered text when the call button is pressed. The country list is read
 * from a bundled JSON asset and sorted by name, and that order gives the spinner positions used
 * everywhere a country index appears. Each key press appends text, reformats it through the
 * share-call view model, and then re-checks whether the number is callable and which country
 * prefix it begins with. Choosing a country in the spinner replaces the number's current prefix
 * with the chosen one. Every handler first checks that a live view model exists and that the
 * fragment is still attached, because the view model comes from the host activity and may be
 * absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;
using TORRINOR.Mobile.Android.Screens.Fragments;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.UIController.Models.CurrentCall;
using TORRINOR.Mobile.UIController.Models.CurrentCall.Interfaces;
using Newtonsoft.Json;
using ThemeHelper = TORRINOR.Mobile.UIController.Theming.ThemeHelper;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall.Fragments
{
    public class CallDialFragment : BottomSheetDialogFragment
    {
        #region Controls

        private TextView _lblPhoneNumber;

        private ImageButton _btnDialZero;
        private ImageButton _btnDialOne;
        private ImageButton _btnDialTwo;
        private ImageButton _btnDialThree;
        private ImageButton _btnDialFour;
        private ImageButton _btnDialFive;
        private ImageButton _btnDialSix;
        private ImageButton _btnDialSeven;
        private ImageButton _btnDialEight;
        private ImageButton _btnDialNine;
        private ImageButton _btnDialStar;
        private ImageButton _btnDialPound;
        private ImageButton _btnDelete;

        private FloatingActionButton _btnCall;
        private Spinner _sCountryCode;

        #endregion

        #region Private members

        private IList<CountryDialInfoModel> _countries;

        #endregion

        #region Properties

        /// <summary>
        /// Makes the bottom sheet use the NorlaRo bottom-sheet dialog style.
        /// </summary>
        public override int Theme => Resource.Style.NorlaRoAppTheme_BottomSheetDialogTheme;

        /// <summary>
        /// Taken from the host's call-process view model; stays null when the host does not provide
        /// one.
        /// </summary>
        public ShareCallViewModel ViewModel { get; private set; }

        #endregion

        #region Lifecycle methods

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // The view model is only picked up when the context implements
            // ICallProcessViewModelProvider and returns a call process.
            if (context is ICallProcessViewModelProvider callProcessViewModelProvider)
            {
                var callProcess = callProcessViewModelProvider.CallProcessViewModel();
                if (callProcess != null)
                {
                    ViewModel = callProcess.ShareCallViewModel;
                }
            }
        }

        #endregion

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Repeats the lookup through the Activity, so a view model that was not available at
            // attach time can still be picked up here.
            if (Activity is ICallProcessViewModelProvider callProcessViewModelProvider)
            {
                var callProcess = callProcessViewModelProvider.CallProcessViewModel();
                if (callProcess != null)
                {
                    ViewModel = callProcess.ShareCallViewModel;
                }
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = (BottomSheetDialog)base.OnCreateDialog(savedInstanceState);
            // The show listener is a DialogPeekHeight built from 0.9 and the host activity.
            dialog.SetOnShowListener(new DialogPeekHeight(0.9, Activity));

            return dialog;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Loaded in OnCreate, before any view exists, because OnViewCreated builds the spinner
            // adapter from this list.
            _countries = Countries();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_call_dial, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            InstantiateViews(view);
            SubscribeHandlers();
            // Runs after the handlers are subscribed, so the spinner starts on the country that
            // matches the number already in the label, if any.
            UpdateCountrySelection();
        }

        public override void OnDestroyView()
        {
            UnsubscribeHandlers();

            base.OnDestroyView();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Re-checks the call button each time the fragment starts, because the view model may
            // have arrived after the view was built.
            UpdateCallButton();
        }

        #region Event Declarations

        /// <summary>
        /// Call event: passes the number to call
        /// </summary>
        public event Action<string> Call = number => { };

        #endregion

        #region Private methods

        #region UI-related methods

        private void InstantiateViews(View view)
        {
            _btnDialZero = view.FindViewById<ImageButton>(Resource.Id.btnDialZero);
            _btnDialOne = view.FindViewById<ImageButton>(Resource.Id.btnDialOne);
            _btnDialTwo = view.FindViewById<ImageButton>(Resource.Id.btnDialTwo);
            _btnDialThree = view.FindViewById<ImageButton>(Resource.Id.btnDialThree);
            _btnDialFour = view.FindViewById<ImageButton>(Resource.Id.btnDialFour);
            _btnDialFive = view.FindViewById<ImageButton>(Resource.Id.btnDialFive);
            _btnDialSix = view.FindViewById<ImageButton>(Resource.Id.btnDialSix);
            _btnDialSeven = view.FindViewById<ImageButton>(Resource.Id.btnDialSeven);
            _btnDialEight = view.FindViewById<ImageButton>(Resource.Id.btnDialEight);
            _btnDialNine = view.FindViewById<ImageButton>(Resource.Id.btnDialNine);
            _btnDialStar = view.FindViewById<ImageButton>(Resource.Id.btnDialStar);
            _btnDialPound = view.FindViewById<ImageButton>(Resource.Id.btnDialPound);
            _btnDelete = view.FindViewById<ImageButton>(Resource.Id.btnDelete);

            _lblPhoneNumber = view.FindViewById<TextView>(Resource.Id.lblPhoneNumber);
            _btnCall = view.FindViewById<FloatingActionButton>(Resource.Id.btnCall);

            // The tint uses the theme's Success colour for the first state and SuccessDark for the
            // other three.
            _btnCall.BackgroundTintList = StyleHelper.CreateColorStateList(
                ThemeHelper.Theme.Success.ToAndroidColor(),
                ThemeHelper.Theme.SuccessDark.ToAndroidColor(),
                ThemeHelper.Theme.SuccessDark.ToAndroidColor(),
                ThemeHelper.Theme.SuccessDark.ToAndroidColor()
            );

            _sCountryCode = view.FindViewById<Spinner>(Resource.Id.sCountryCode);
            // The adapter shares the sorted _countries list, so spinner positions and list indexes
            // match one-to-one.
            var adapter = new CountryCodeAdapter(Context, _countries);
            _sCountryCode.Adapter = adapter;
        }

        private void SubscribeHandlers()
        {
            _btnDialZero.LongClick += BtnDialZeroOnLongClick;
            _btnDialPound.LongClick += BtnDialPoundOnLongClick;
            _btnDialStar.LongClick += BtnDialStarOnLongClick;

            _btnDialZero.Click += BtnDialOnClick;
            _btnDialOne.Click += BtnDialOnClick;
            _btnDialTwo.Click += BtnDialOnClick;
            _btnDialThree.Click += BtnDialOnClick;
            _btnDialFour.Click += BtnDialOnClick;
            _btnDialFive.Click += BtnDialOnClick;
            _btnDialSix.Click += BtnDialOnClick;
            _btnDialSeven.Click += BtnDialOnClick;
            _btnDialEight.Click += BtnDialOnClick;
            _btnDialNine.Click += BtnDialOnClick;
            _btnDialStar.Click += BtnDialOnClick;
            _btnDialPound.Click += BtnDialOnClick;
            _btnDelete.Click += BtnDeleteOnClick;
            _btnCall.Click += BtnCallOnClick;
            _sCountryCode.ItemSelected += CountryCodeOnItemSelected;
        }

        /// <summary>
        /// Mirrors SubscribeHandlers handler for handler, so destroying the view leaves no handlers
        /// on its controls.
        /// </summary>
        private void UnsubscribeHandlers()
        {
            _btnDialZero.LongClick -= BtnDialZeroOnLongClick;
            _btnDialPound.LongClick -= BtnDialPoundOnLongClick;
            _btnDialStar.LongClick -= BtnDialStarOnLongClick;

            _btnDialZero.Click -= BtnDialOnClick;
            _btnDialOne.Click -= BtnDialOnClick;
            _btnDialTwo.Click -= BtnDialOnClick;
            _btnDialThree.Click -= BtnDialOnClick;
            _btnDialFour.Click -= BtnDialOnClick;
            _btnDialFive.Click -= BtnDialOnClick;
            _btnDialSix.Click -= BtnDialOnClick;
            _btnDialSeven.Click -= BtnDialOnClick;
            _btnDialEight.Click -= BtnDialOnClick;
            _btnDialNine.Click -= BtnDialOnClick;
            _btnDialStar.Click -= BtnDialOnClick;
            _btnDialPound.Click -= BtnDialOnClick;
            _btnDelete.Click -= BtnDeleteOnClick;
            _btnCall.Click -= BtnCallOnClick;
            _sCountryCode.ItemSelected -= CountryCodeOnItemSelected;
        }

        private IList<CountryDialInfoModel> Countries()
        {
            using (var stream = Context.Assets.Open("country_codes.json"))
            using (var streamReader = new StreamReader(stream))
            {
                var rawJson = streamReader.ReadToEnd();

                // Sorting by Name fixes the order the spinner shows and that every index into
                // _countries relies on.
                var countries = JsonConvert.DeserializeObject<CountryDialInfoModel[]>(rawJson).OrderBy(c => c.Name)
                    .ToList();

                return countries;
            }
        }

        private void UpdateCountrySelection()
        {
            var currentCountry = CurrentCountry();
            if (currentCountry != null)
            {
                // SetSelection takes an index into the sorted _countries list.
                _sCountryCode.SetSelection(currentCountry.Value);
            }
        }

        private int? CurrentCountry()
        {
            // Prefixes are sorted in descending string order, and ties are broken by HighPriority
            // with true first. The first prefix the number starts with wins, compared ignoring
            // case. A longer prefix sorts above a shorter one it begins with, so with "+12" and
            // "+1" both in the list, "+1234" matches "+12". Returns null when no prefix matches.
            var country = _countries.OrderByDescending(country => country.Prefix)
                .ThenByDescending(country => country.HighPriority).FirstOrDefault(country =>
                    _lblPhoneNumber.Text.StartsWith(country.Prefix, StringComparison.InvariantCultureIgnoreCase));
            return country == null ? (int?) null : _countries.IndexOf(country);
        }

        private void AddDialDigit(string digit)
        {
            var number = _lblPhoneNumber.Text + digit;
            // The view model may rewrite the whole string, not only the new character, so the
            // label takes the formatted result.
            number = ViewModel.FormattedPhoneNumber(number);

            _lblPhoneNumber.Text = number;
            UpdateCallButton();
            // The prefix is re-detected after each key, so the spinner follows the country code as
            // it is typed.
            UpdateCountrySelection();
        }

        private void UpdateCallButton()
        {
            // Same liveness guard as the handlers; it also skips the update when OnStart runs
            // before a view model is available.
            if (ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached)
            {
                return;
            }

            // The button is enabled only while the view model judges the current text to be a
            // possible number.
            _btnCall.Enabled = ViewModel.IsPossibleNumber(_lblPhoneNumber.Text);
        }

        #endregion

        #region Handlers

        private void CountryCodeOnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached)
            {
                return;
            }

            // The current prefix is found from the text before it changes, so the old prefix can
            // be cut off first.
            var currentCountry = CurrentCountry();
            if (currentCountry != null)
            {
                _lblPhoneNumber.Text = _lblPhoneNumber.Text.Remove(0, _countries[currentCountry.Value].Prefix.Length);
            }

            // After the old prefix is removed, any leading '+', '*', ',' or '#' left over are
            // trimmed before the new prefix is added. For example, with "+44" selected and the
            // text "+44123", choosing "+1" gives "123" and then "+1123".
            _lblPhoneNumber.Text = _lblPhoneNumber.Text.TrimStart('+', '*', ',', '#');

            _lblPhoneNumber.Text = _countries[e.Position].Prefix + _lblPhoneNumber.Text;
            UpdateCallButton();
        }

        private void BtnCallOnClick(object sender, EventArgs e)
        {
            if (ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached)
            {
                return;
            }

            // Raises the event with the label text exactly as displayed, including its prefix and
            // formatting.
            Call(_lblPhoneNumber.Text);
        }

        private void BtnDialZeroOnLongClick(object sender, View.LongClickEventArgs e)
        {
            if (ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached)
            {
                return;
            }

            // A long press on zero inserts "+", which dial pads use to start an international
            // number.
            AddDialDigit("+");
        }

        private void BtnDialStarOnLongClick(object sender, View.LongClickEventArgs e)
        {
            if (ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached)
            {
                return;
            }

            // A long press on star inserts ",".
            AddDialDigit(",");
        }

        private void BtnDialPoundOnLongClick(object sender, View.LongClickEventArgs e)
        {
            if (ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached)
            {
                return;
            }

            // A long press on pound inserts ";".
            AddDialDigit(";");
        }

        private void BtnDeleteOnClick(object sender, EventArgs e)
        {
            if (ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached)
            {
                return;
            }

            // Removes one character from the end; nothing happens on empty text. The spinner is
            // not re-synced here; only the call button is re-checked.
            if (!string.IsNullOrEmpty(_lblPhoneNumber.Text))
            {
                _lblPhoneNumber.Text = _lblPhoneNumber.Text.Substring(0, _lblPhoneNumber.Text.Length - 1);
                UpdateCallButton();
            }
        }

        private void BtnDialOnClick(object sender, EventArgs e)
        {
            if (ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached)
            {
                return;
            }

            // Every digit, star and pound button shares this handler, and the text to append comes
            // from each button's Tag.
            var button = (ImageButton) sender;
            AddDialDigit((string) button.Tag);
        }

        #endregion

        #endregion
    }
}
