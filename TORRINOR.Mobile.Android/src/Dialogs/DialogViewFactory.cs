/*
 * Turns a dialog model into an Android AlertDialog, choosing the layout by the model's runtime
 * type. Most builders inflate a custom view and then run InitDefault, which sets the title,
 * message and visible buttons and makes the dialog non-cancelable; the selection dialog instead
 * builds its own button rows. Several builders wire two-way links: view events write into the
 * model, while model PropertyChanged and the dialog's ShowEvent push model state onto the dialog's
 * buttons, since those buttons only exist once the dialog is shown.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using TORRINOR.Mobile.Android.Widgets;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.Android.Dialogs
{
    class DialogViewFactory
    {
        /// <summary>
        /// Builds the dialog that fits the model's type; any other model gets the default one.
        /// </summary>
        public AlertDialog Create(Activity screen, IDialogModel dialog)
        {
            // Cases are tried top to bottom, so a model type deriving from an earlier case's type
            // takes that earlier branch.
            switch (dialog)
            {
                case SelectionDialogModel _:
                    return CreateSelectionDialog(screen, dialog);
                case ConnectionProblemDialogModel connectionProblem:
                    return CreateConnectionLost(screen, connectionProblem);
                case AppointmentCancelDialogModel appointmentCancel:
                    return CreateAppointmentCancel(screen, appointmentCancel);
                case CallRateDialogModel callRate:
                    return CreateCallRate(screen, callRate);
                case DeveloperSettingDialogModel developerSettings:
                    return CreateDeveloperSettings(screen, developerSettings);
                default:
                    return InitDefault(new AlertDialog.Builder(screen), dialog).Create();
            }
        }

        /// <summary>
        /// Builds its own button rows instead of using AlertDialog buttons, so InitDefault is not
        /// called here.
        /// </summary>
        private AlertDialog CreateSelectionDialog(Activity screen, IDialogModel dialog)
        {
            var view = screen.LayoutInflater.Inflate(Resource.Layout.selection_dialog, null);
            var wrapper = view.FindViewById<LinearLayout>(Resource.Id.buttons);
            var title = view.FindViewById<TextView>(Resource.Id.title);
            // A null or empty title or message leaves whatever text the layout already has.
            if (!string.IsNullOrEmpty(dialog.Title))
            {
                title.Text = dialog.Title;
            }
            var description = view.FindViewById<TextView>(Resource.Id.description);
            if (!string.IsNullOrEmpty(dialog.Message))
            {
                description.Text = dialog.Message;
            }
            // Buttons are ordered by ascending Positivity, so negative ones come first; OrderBy is
            // stable, so equal values keep model order.
            foreach (var button in dialog.Buttons.OrderBy(b => b.Positivity))
            {
                var btnLayout = screen.LayoutInflater.Inflate(Resource.Layout.selection_dialog_button, null);
                var btnText = btnLayout.FindViewById<TextView>(Resource.Id.title);
                btnText.Text = button.Label;
                // The click only calls the model's OnClick; nothing here dismisses the dialog.
                btnLayout.Click += (sender, args) => button.OnClick();
                wrapper.AddView(btnLayout);
            }

            var alert = new AlertDialog.Builder(screen);
            alert.SetView(view);
            alert.SetCancelable(false);
            return alert.Create();
        }
        private AlertDialog CreateConnectionLost(Activity screen, ConnectionProblemDialogModel dialog)
        {
            var alert = InitDefault(new AlertDialog.Builder(screen), dialog);
            var alertDialog = alert.Create();
            // First throws if the model has no button with Id "reconnect".
            var btn = dialog.Buttons.First(b => b is DialogButtonModel && b.Id == "reconnect") as DialogButtonModel;
            btn.PropertyChanged += (sender, e) =>
            {
                // Model changes are applied only while the dialog is on screen; the ShowEvent
                // handler below covers the state at show time.
                if (alertDialog == null || !alertDialog.IsShowing)
                {
                    return;
                }
                // Positivity minus 2 is used as the AlertDialog button id; e.g. Positivity 1 gives
                // -1, the positive button.
                var tbtn = alertDialog.GetButton(btn.Positivity - 2);
                if (tbtn == null)
                {
                    return;
                }
                tbtn.Text = btn.Label;
                tbtn.Enabled = btn.Enabled;
                // Invisible rather than Gone, so the button keeps its place in the button bar.
                tbtn.Visibility = btn.Visible ? ViewStates.Visible : ViewStates.Invisible;
            };
            // Buttons exist only after Show, so the initial label, enabled and visible state is
            // applied here.
            alertDialog.ShowEvent += (sender, e) =>
            {
                var tbtn = alertDialog.GetButton(btn.Positivity - 2);
                if (tbtn == null)
                {
                    return;
                }
                tbtn.Text = btn.Label;
                tbtn.Enabled = btn.Enabled;
                tbtn.Visibility = btn.Visible ? ViewStates.Visible : ViewStates.Invisible;
            };
            return alertDialog;
        }

        private AlertDialog CreateAppointmentCancel(Activity screen, AppointmentCancelDialogModel dialog)
        {
            var layout = screen.LayoutInflater.Inflate(Resource.Layout.appointment_cancel_dialog, null);
            var title = layout.FindViewById<TextView>(Resource.Id.description);
            title.Text = dialog.Message;
            var adapter = new ArrayAdapter<string>(screen, Resource.Layout.spinner_item_popup, dialog.Reasons);
            var spinner = layout.FindViewById<Spinner>(Resource.Id.reason_spinner);
            spinner.Adapter = adapter;
            // GetPosition searches the adapter items for the saved reason so it can be
            // preselected.
            if (dialog.Reason != null)
            {
                spinner.SetSelection(adapter.GetPosition(dialog.Reason));
            }
            spinner.ItemSelected += (sender, e) =>
            {
                dialog.SetReason(adapter.GetItem(e.Position));
            };
            var otherReason = layout.FindViewById<EditText>(Resource.Id.other_edit_text);
            otherReason.ImeOptions = global::Android.Views.InputMethods.ImeAction.Done;
            otherReason.SetRawInputType(global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextFlagAutoComplete | global::Android.Text.InputTypes.TextFlagCapSentences);
            otherReason.Text = dialog.OtherReason;
            otherReason.Visibility = dialog.OtherReasonEnabled ? ViewStates.Visible : ViewStates.Gone;
            otherReason.TextChanged += (sender, e) =>
            {
                // Each text change is pushed to the model as it happens.
                dialog.SetOtherReason(e.Text.ToString());
            };
            otherReason.EditorAction += (sender, e) =>
            {
                // Done commits the text; any other editor action resets the field to the model's
                // value.
                if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
                {
                    dialog.SetOtherReason(otherReason.Text);
                }
                else
                {
                    otherReason.Text = dialog.OtherReason;
                }
                // Leaving the event unhandled lets the default editor action still run.
                e.Handled = false;
            };
            var alert = new AlertDialog.Builder(screen);
            alert.SetView(layout);
            alert = InitDefault(alert, dialog);
            // Clears the message InitDefault set, since the layout's description view already
            // shows it.
            alert.SetMessage((string)null);
            var alertDialog = alert.Create();
            dialog.PropertyChanged += (sender, e) =>
            {
                if (alertDialog == null || !alertDialog.IsShowing)
                {
                    return;
                }
                // Only the OtherReasonEnabled change is reflected here, by showing or hiding the
                // free-text field.
                if (e.PropertyName == nameof(AppointmentCancelDialogModel.OtherReasonEnabled))
                {
                    otherReason.Visibility = dialog.OtherReasonEnabled ? ViewStates.Visible : ViewStates.Gone;
                }
            };
            var btn = dialog.Buttons.First(b => b is DialogButtonModel && b.Id == "cancel") as DialogButtonModel;
            // -2 is AlertDialog's negative button id, so the "cancel" model button is tied to the
            // negative slot whatever its Positivity.
            var positivity = -2;
            btn.PropertyChanged += (sender, e) =>
            {
                if (alertDialog == null || !alertDialog.IsShowing)
                {
                    return;
                }
                var tbtn = alertDialog.GetButton(positivity);
                if (tbtn != null)
                {
                    tbtn.Enabled = btn.Enabled;
                }
            };
            // Applies the cancel button's enabled state once the buttons exist.
            alertDialog.ShowEvent += (sender, e) =>
            {
                var tbtn = alertDialog.GetButton(positivity);
                if (tbtn != null)
                {
                    tbtn.Enabled = btn.Enabled;
                }
            };
            return alertDialog;
        }

        private AlertDialog CreateCallRate(Activity screen, CallRateDialogModel dialog)
        {
            var layout = screen.LayoutInflater.Inflate(Resource.Layout.call_rate_dialog, null);
            var quality = layout.FindViewById<TORRINOR.Mobile.Android.Widgets.RatingView>(Resource.Id.call_rate_dialog_call_quality_rating);
            var rating = layout.FindViewById<TORRINOR.Mobile.Android.Widgets.RatingView>(Resource.Id.call_rate_dialog_rating);
            var alert = new AlertDialog.Builder(screen);
            alert.SetView(layout);
            alert = InitDefault(alert, dialog);
            var alertDialog = alert.Create();
            Action<CallRateDialogModel> updateButtonEnabled = d =>
            {
                // GetButton(-1) fetches the positive button, which exists only after Show; this
                // expects the model to supply a visible positive button.
                var btn = alertDialog.GetButton(-1);
                // Both ratings must be above zero; e.g. quality 4 with rating 0 keeps the button
                // disabled.
                btn.Enabled = d.CallQuality > 0 && d.Rating > 0;
            };
            alertDialog.ShowEvent += (sender, e) => updateButtonEnabled(dialog);
            quality.ValueChanged += (double obj) =>
            {
                // The cast truncates, so 3.7 becomes 3 and 0.5 becomes 0, which leaves the button
                // disabled.
                dialog.CallQuality = (int)obj;
                updateButtonEnabled(dialog);
            };
            rating.ValueChanged += (double obj) =>
            {
                dialog.Rating = (int)obj;
                updateButtonEnabled(dialog);
            };
            return alertDialog;
        }

        private AlertDialog CreateDeveloperSettings(Activity screen, DeveloperSettingDialogModel dialog)
        {
            var layout = screen.LayoutInflater.Inflate(Resource.Layout.developer_dialog, null);
            // Shows the app version in an editable field; edits to it are not read back into the
            // model.
            var version = layout.FindViewById<EditText>(Resource.Id.version);
            version.Text = dialog.AppVersion;
            var etUrl = layout.FindViewById<EditText>(Resource.Id.edit_server);
            etUrl.Text = dialog.ServerUrl;
            etUrl.AfterTextChanged += (sender, args) =>
            {
                // Only text that URLUtil accepts as an http or https URL reaches the model; other
                // edits stay in the field only.
                if (URLUtil.IsNetworkUrl(etUrl.Text))
                {
                    dialog.ServerUrl = etUrl.Text;
                }
            };
            var btnProd = layout.FindViewById<Button>(Resource.Id.btnProduction);
            // Each preset button sets its URL on the model and then mirrors it into the field.
            btnProd.Click += (object sender, EventArgs args) =>
            {
                dialog.SetProductionUrl();
                // Writing the preset back into the field also fires AfterTextChanged, which stores
                // the same URL again.
                etUrl.Text = dialog.ServerUrl;
            };
            var btnQa = layout.FindViewById<Button>(Resource.Id.btnQA);
            btnQa.Click += (object sender, EventArgs args) =>
            {
                dialog.SetQAUrl();
                etUrl.Text = dialog.ServerUrl;
            };
            var btnStg = layout.FindViewById<Button>(Resource.Id.btnStaging);
            btnStg.Click += (object sender, EventArgs args) =>
            {
                dialog.SetStagingUrl();
                etUrl.Text = dialog.ServerUrl;
            };

            var alert = new AlertDialog.Builder(screen);
            alert.SetView(layout);
            return InitDefault(alert, dialog).Create();
        }

        private AlertDialog.Builder InitDefault(AlertDialog.Builder alert, IDialogModel dialog)
        {
            InitDialogTexts(alert, dialog);
            // Hidden buttons are skipped, and the sign of Positivity picks the slot: -1 goes
            // negative, 2 positive, 0 neutral. The builder keeps one button per slot, so a later
            // button of the same sign replaces an earlier one.
            foreach (var button in dialog.Buttons)
            {
                if (button.Visible)
                {
                    if (button.Positivity < 0)
                    {
                        alert.SetNegativeButton(button.Label, (sender, e) => button.OnClick());
                    }
                    else if (button.Positivity > 0)
                    {
                        alert.SetPositiveButton(button.Label, (sender, e) => button.OnClick());
                    }
                    else
                    {
                        alert.SetNeutralButton(button.Label, (sender, e) => button.OnClick());
                    }
                }
            }
            return alert;
        }

        private AlertDialog.Builder InitDialogTexts(AlertDialog.Builder alert, IDialogModel dialog)
        {
            if (dialog.Title != null)
            {
                alert.SetTitle(dialog.Title);
            }
            if (dialog.Message != null)
            {
                alert.SetMessage(dialog.Message);
            }
            // Every dialog built through here is non-cancelable, so a back press or an outside tap
            // does not close it.
            alert.SetCancelable(false);
            return alert;
        }
    }
}
