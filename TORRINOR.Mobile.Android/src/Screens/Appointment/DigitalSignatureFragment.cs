/*
 * Hosts the signature pad for an appointment's required signatures, reading its view model through
 * the parent AppointmentInfoScreen on each access. The two buttons change role with the pad's
 * state. While the pad is blank, they step to the previous or next required signature or hide the
 * pad. Once something is drawn, the left button clears it and the right one captures the drawing
 * as a PNG stream and sends it. After a send that passes validation, the pad is cleared, the
 * parent's uploads list is refreshed, and the pad either moves on or the panel collapses. Drawn
 * strokes survive view recreation through saved hierarchy state.
 */
using System.ComponentModel;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Appointment.Interfaces;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Appointment;
using TORRINOR.Mobile.UIController.Theming;
using Xamarin.Controls;
using Xamarin.Essentials;
using IOException = System.IO.IOException;
using Stream = System.IO.Stream;

namespace TORRINOR.Mobile.Android.Screens.Appointment
{
    public class DigitalSignatureFragment : Screens.Fragments.Base.BaseFragment<DigitalSignaturesViewModel>
    {
        private SignaturePadCanvasView _signatureView;
        private TextView _leftButton;
        private TextView _rightButton;

        AppointmentInfoScreen Parent => Activity as AppointmentInfoScreen;
        /// <summary>
        /// This is not cached, so it yields null once the fragment has no AppointmentInfoScreen
        /// activity or any link in the chain is null.
        /// </summary>
        DigitalSignaturesViewModel ViewModel => Parent?.ViewModel?.ConfirmAppointmentViewModel?.DigitalSignaturesViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.appointment_confirm_signature_pad, container, false);

            if (view != null)
            {
                _signatureView = view.FindViewById<SignaturePadCanvasView>(Resource.Id.signature_pad);
                _leftButton = view.FindViewById<TextView>(Resource.Id.btn_left);
                _rightButton = view.FindViewById<TextView>(Resource.Id.btn_right);

                // Labels are recomputed on clear and after each stroke, so they track IsBlank.
                _signatureView.Cleared += (_, __) => UpdateButtons();
                _signatureView.StrokeCompleted += (_, __) => UpdateButtons();

                _leftButton.Click += (_, __) =>
                {
                    if (_signatureView.IsBlank)
                    {
                        if (ViewModel.HasPrevSignatureRequired)
                        {
                            ViewModel.PrevSignatureRequired();
                            UpdateUI(View);
                        }
                        else
                        {
                            Parent?.ShowSignaturePad(false);
                        }
                    }
                    else
                    {
                        _signatureView.Clear();
                    }
                };

                _rightButton.Click += async (_, __) =>
                {
                    if (_signatureView.IsBlank)
                    {
                        if (ViewModel.HasNextSignatureRequired)
                        {
                            ViewModel.NextSignatureRequired();
                            UpdateUI(View);
                        }
                        else
                        {
                            Parent?.ShowSignaturePad(false);
                        }
                    }
                    else
                    {
                        // Landscape-by-default layouts capture the bitmap and rotate it 90 degrees
                        // before encoding; otherwise the pad encodes its own PNG stream.
                        var isLandscape = Resources.GetBoolean(Resource.Boolean.landscapeByDefault);
                        
                        var imageStream = isLandscape
                            ? await GetImageStreamAsync(RotateImage(_signatureView.GetImage(true, true), 90))
                            : await _signatureView.GetImageStreamAsync(SignatureImageFormat.Png);
                        
                        if (imageStream != null)
                        {
                            await ViewModel.SendSignature(imageStream);
                            imageStream.Dispose();
                        }
                        else
                        {
                            // No image means nothing was sent, so validation, clearing and
                            // refreshing are skipped.
                            return;
                        }


                        // Clearing and moving on happen only when CheckOrShowError returns true;
                        // otherwise the drawing stays on the pad.
                        if (ValidationHelper.CheckOrShowError())
                        {
                            _signatureView.Clear();

                            var parent = Parent;
                            if (parent != null)
                                await parent.RefreshUploadsListAsync();

                            // ViewModel is read again after the awaits, since the parent chain may
                            // have become null in the meantime. When ShouldSign is false, signing
                            // ends by collapsing the panel.
                            if (ViewModel != null && ViewModel.ShouldSign)
                            {
                                UpdateUI(View);
                            }
                            else
                            {
                                Parent?.CollapsePanel();
                            }
                        }
                    }
                };

                if (savedInstanceState != null)
                {
                    // Restores the strokes that OnSaveInstanceState stored under the same key.
                    var signatureViewState = savedInstanceState.GetSparseParcelableArray("SignaturePadCanvasView");
                    _signatureView.RestoreHierarchyState(signatureViewState);
                }
                
                // The local view is passed because the fragment's View property is not yet set
                // inside OnCreateView; later calls use View.
                UpdateUI(view);
            }    

            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            var signatureViewstate = new SparseArray();
            _signatureView.SaveHierarchyState(signatureViewstate);
            outState?.PutSparseParcelableArray("SignaturePadCanvasView", signatureViewstate);
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnModelPropertyChanged(sender, e);
            // Switching the current required item re-renders the title, signer id, date and button
            // labels.
            if (e.PropertyName == nameof(DigitalSignaturesViewModel.CurrentSignatureRequiredItem))
                UpdateUI(View);
        }

        private void UpdateUI(View view)
        {
            if (ViewModel == null)
                return;

            var tvTitle = view.FindViewById<TextView>(Resource.Id.row_title);
            var tvSignerId = view.FindViewById<TextView>(Resource.Id.tv_signer_id);
            var tvDate = view.FindViewById<TextView>(Resource.Id.tv_signature_date);

            tvTitle.Text = ViewModel.CurrentSignatureRequiredItem?.SignaturePadTitleFormated;
            tvSignerId.Text = ViewModel.AppointmentIdFormated;
            tvDate.Text = ViewModel.TodayDateFormated;
            
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            _leftButton.Text = _signatureView.IsBlank ? ViewModel.SignaturePadLeftButtonTextIfEmpty : ViewModel.SignaturePadLeftButtonTextIfFilled;
            _rightButton.Text = _signatureView.IsBlank ? ViewModel.SignaturePadRightButtonTextIfEmpty : ViewModel.SignaturePadRightButtonTextIfFilled;
        }

        private static Bitmap RotateImage(Bitmap img, int degree)
        {
            // A null image or a zero rotation returns the input unchanged, with no copy made.
            if (img == null || degree == 0)
            {
                
                return img;
            }

            var matrix = new Matrix();

            matrix.PostRotate(degree);

            // CreateBitmap sizes the result to the rotated bounds, so at 90 degrees an 800x300
            // capture becomes 300x800; the true argument enables filtering.
            return Bitmap.CreateBitmap(img, 0, 0, img.Width, img.Height, matrix, true);
        }

        private static async System.Threading.Tasks.Task<Stream> GetImageStreamAsync(Bitmap image)
        {
            if (image == null)
            {
                return null;
            }

            var ms = new MemoryStream();

            // PNG is lossless, so quality 100 brings no size trade-off here.
            await image.CompressAsync(Bitmap.CompressFormat.Png, 100, ms);
            // Rewinds the stream so SendSignature reads from the first byte.
            ms.Seek(0, SeekOrigin.Begin);

            // The bitmap is no longer needed once encoded. The caller owns the returned stream and
            // disposes it after sending.
            image?.Recycle();
            image?.Dispose();

            return ms;
        }
    }
}
