/*
 * Shows a chat conversation for a call, backed by a view model that derives from
 * CallProcessViewModelBase. The view model supplies the messages, the draft reply, CanSend and
 * participant details. The fragment mirrors the reply box into the view model and re-enables the
 * send button from CanSend. A BaseListAdapter renders the user's own messages on the right with
 * their avatar and everyone else's on the left. ViewModel must be assigned before OnViewCreated
 * runs; otherwise no adapter is built and no property or draft binding happens. The list scrolls
 * to its end whenever the messages change, unless the user is scrolling. The close button is
 * reported to the host through CloseClick.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Support.Design.Button;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using FFImageLoading.Transformations;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Domain.Models.Chat;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.UIController.Models;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using ClipboardManager = Android.Content.ClipboardManager;
using Fragment = Android.Support.V4.App.Fragment;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TORRINOR.Mobile.Android.Screens.Fragments.Base
{
    public class ChatFragment<TCallProcessViewModel> : Fragment where TCallProcessViewModel : CallProcessViewModelBase
    {
        private BaseListAdapter<ChatMessageModel> _adapter;

        private ListView _listView;
        private AppCompatEditText _etReply;
        private MaterialButton _btnSend;
        private Toolbar _toolbar;

        /// <summary>
        /// Set while the user drags or flings this list. Every automatic scroll-to-end is skipped
        /// while it is true.
        /// </summary>
        private bool _isScrolling;

        /// <summary>
        /// A fresh player is created for each alert. Only ReleasePlayResources frees it and clears
        /// the field.
        /// </summary>
        MediaPlayer MediaMessageReceived;

        public TCallProcessViewModel ViewModel { get; set; }

        internal event EventHandler CloseClick;

        public override void OnCreate(Bundle savedInstanceState)
        {
            Branding.ApplySkin(Context);
            base.OnCreate(savedInstanceState);
            // AdjustResize makes the window shrink when the keyboard opens, so the reply box and
            // the latest messages stay visible above it.
            Activity?.Window?.SetSoftInputMode(SoftInput.AdjustResize);
            ScrollToEnd();

            // Scroll to end when creation and this is because when the device
            // rotation changes the listview might not know yet
            // that everything is loaded. If we do scroll to end
            // we'll get a random scroll position with atleast 2 items.
            Task.Delay(500).ContinueWith(t => ScrollToEnd());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.Page_ChatWindow, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _listView = view.FindViewById<ListView>(Resource.Id.listView);
            _etReply = view.FindViewById<AppCompatEditText>(Resource.Id.etReply);
            _btnSend = view.FindViewById<MaterialButton>(Resource.Id.btnSend);
            _toolbar = view.FindViewById(Resource.Id.toolbar) as Toolbar;
            if (_toolbar != null)
            {
                if (Branding.Enabled)
                {
                    _toolbar.SetBackgroundColor(Branding.PrimaryLightColor);
                }
                else
                {
                    var navBarColorInt = ContextCompat.GetColor(Context, Resource.Color.nav_bar_bg_color);
                    _toolbar.SetBackgroundColor(new Color(navBarColorInt));
                }
                // The toolbar's navigation button closes the chat through OnCloseClick.
                _toolbar.NavigationClick += OnCloseClick;
            }

            _btnSend.Click += OnSendReplyClick;

            if (ViewModel != null)
            {
                // The reply box is seeded from the view model's stored draft, so text typed before
                // the view was recreated is restored.
                _etReply.Text = ViewModel.MessageToBeSent;
                _btnSend.Enabled = ViewModel.CanSend;
                ViewModel.PropertyChanged += OnModelPropertyChanged;
            }

            _listView.ScrollStateChanged += OnListViewScrollStateChanged;
            _listView.ItemLongClick += OnListViewItemLongClick;
            _etReply.TextChanged += OnReplyTextChanged;
            _etReply.FocusChange += OnReplyFocusChange;

            SetupChatUi();
        }

        public override void OnStop()
        {
            base.OnStop();
            // The idle scroll state may never arrive once the fragment stops. Resetting the flag
            // here keeps a stale true from blocking auto-scroll later.
            _isScrolling = false;
        }

        public override void OnDestroy()
        {
            // Every handler attached in OnViewCreated is detached here. The view model's
            // PropertyChanged is detached too, so it no longer calls into a destroyed fragment.
            _listView.ScrollStateChanged -= OnListViewScrollStateChanged;
            _listView.ItemLongClick -= OnListViewItemLongClick;
            _etReply.TextChanged -= OnReplyTextChanged;
            _etReply.FocusChange -= OnReplyFocusChange;

            _btnSend.Click -= OnSendReplyClick;

            if (_toolbar != null)
            {
                _toolbar.NavigationClick -= OnCloseClick;
            }

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= OnModelPropertyChanged;
            }

            base.OnDestroy();
        }

        public void PlaySound()
        {
            // Any previous alert is stopped and released first, so rapid messages restart the
            // sound instead of stacking players.
            MediaMessageReceived?.Stop();
            MediaMessageReceived?.Release();
            MediaMessageReceived = MediaPlayer.Create(Application.Context, Resource.Raw.chat_alert);
            MediaMessageReceived.Start();
        }

        public void ReleasePlayResources()
        {
            MediaMessageReceived?.Stop();
            MediaMessageReceived?.Release();
            MediaMessageReceived = null;
        }

        private void SetupChatUi()
        {
            if (ViewModel == null)
            {
                return;
            }

            // The row callback reuses convertView when the list recycles a row and inflates
            // BaseAdapter_ChatMessageItem otherwise, falling back to the application context when
            // the fragment has none.
            var adapter = new BaseListAdapter<ChatMessageModel>((item, convertView, parent, position) =>
            {
                if (convertView == null)
                {
                    var context = Context ?? Application.Context;
                    if (context == null)
                    {
                        return null;
                    }

                    var inflater = (LayoutInflater)context.GetSystemService("layout_inflater");
                    convertView = inflater.Inflate(Resource.Layout.BaseAdapter_ChatMessageItem, null);
                }

                var resources = Application.Context.Resources;
                // If the fragment is no longer attached or the view model is gone, the row is
                // returned unfilled rather than touching fragment state.
                if (ViewModel == null ||
                    !IsAdded || IsRemoving || IsDetached ||
                    convertView == null || resources == null)
                {
                    return convertView;
                }

                // All ImageViews
                var ivSender = convertView.FindViewById<AppCompatImageView>(Resource.Id.ivSender);
                var ivMe = convertView.FindViewById<AppCompatImageView>(Resource.Id.ivMe);

                // All TextViews
                var tvMessage = convertView.FindViewById<AppCompatTextView>(Resource.Id.tvMessage);
                var tvSender = convertView.FindViewById<AppCompatTextView>(Resource.Id.tvSender);
                var tvTime = convertView.FindViewById<AppCompatTextView>(Resource.Id.tvTime);

                var llMessage = convertView.FindViewById<LinearLayout>(Resource.Id.llMessage);

                // A message is the user's own when its UserId equals the view model's UserId; this
                // single flag picks side, avatar, colours and bubble drawable.
                var amIMessageSender = ViewModel.UserId == item.UserId;

                // The layout params are copied so they can be edited. Recycled rows may still
                // carry the LeftOf or RightOf rule from their previous message, so both rules are
                // removed before exactly one is added back.
                var llMessageLP = new RelativeLayout.LayoutParams(llMessage.LayoutParameters);
                var messageLP = new LinearLayout.LayoutParams(tvMessage.LayoutParameters);

                llMessageLP.RemoveRule(LayoutRules.LeftOf);
                llMessageLP.RemoveRule(LayoutRules.RightOf);

                var sidesMargin = resources.GetDimensionPixelSize(Resource.Dimension.widget_message_item_sides_margin);
                llMessageLP.LeftMargin = sidesMargin;
                llMessageLP.RightMargin = sidesMargin;
                llMessageLP.TopMargin = resources.GetDimensionPixelSize(Resource.Dimension.widget_message_item_vertical_margin);
                llMessageLP.BottomMargin = llMessageLP.TopMargin;

                if (amIMessageSender)
                {
                    string imageUrl = ViewModel.UserImageUrl(128)?.ToString();
                    if (!string.IsNullOrEmpty(imageUrl))
                    {
                        // Avatars are requested at size 128 and cropped to a circle. If loading
                        // fails, the placeholder is set inside BeginInvokeOnMainThread, because
                        // views may only be touched on the UI thread.
                        ivMe.LoadFromUrl(imageUrl, e =>
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                ivMe.SetImageResource(Resource.Drawable.ic_avatar);
                            });
                        }, new CircleTransformation());
                    }
                    else
                    {
                        ivMe.SetImageResource(Resource.Drawable.ic_avatar);
                    }
                    ivMe.Visibility = ViewStates.Visible;
                    ivSender.Visibility = ViewStates.Gone;

                    tvMessage.SetTextColor(Color.Black);
                    tvSender.Text = resources.GetString(Resource.String.general_me);
                    llMessage.SetGravity(GravityFlags.Right | GravityFlags.CenterVertical);

                    llMessageLP.AddRule(LayoutRules.LeftOf, Resource.Id.ivMe);
                }
                else
                {
                    // A non-null UserId that is not the user's own is shown as the interlocutor. A
                    // ThirdPartyParticipantId is looked up for a name, and anything else gets no
                    // sender name. Every one of these cases uses the placeholder avatar unless an
                    // interlocutor image URL is available.
                    if (item.UserId != null)
                    {
                        tvSender.Text = ViewModel.InterlocutorFullName;
                        string imageUrl = ViewModel.InterlocutorImageUrl(128)?.ToString();
                        if (!string.IsNullOrEmpty(imageUrl))
                        {
                            ivSender.LoadFromUrl(imageUrl, e =>
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    ivSender.SetImageResource(Resource.Drawable.ic_avatar);
                                });
                            }, new CircleTransformation());
                        }
                        else
                        {
                            ivSender.SetImageResource(Resource.Drawable.ic_avatar);
                        }
                    }
                    else if (item.ThirdPartyParticipantId != null)
                    {
                        var thirdPartyParticipant = ViewModel.ThirdPartyParticipant(item.ThirdPartyParticipantId.Value);
                        if (thirdPartyParticipant != null)
                        {
                            tvSender.Text = thirdPartyParticipant.Name;
                            ivSender.SetImageResource(Resource.Drawable.ic_avatar);
                        }
                        else
                        {
                            tvSender.Text = null;
                            ivSender.SetImageResource(Resource.Drawable.ic_avatar);
                        }
                    }
                    else
                    {
                        tvSender.Text = null;
                        ivSender.SetImageResource(Resource.Drawable.ic_avatar);
                    }

                    ivSender.Visibility = ViewStates.Visible;
                    ivMe.Visibility = ViewStates.Gone;

                    tvMessage.SetTextColor(Color.White);
                    llMessage.SetGravity(GravityFlags.Left | GravityFlags.CenterVertical);

                    llMessageLP.AddRule(LayoutRules.RightOf, Resource.Id.ivSender);
                }

                messageLP.Gravity = tvMessage.Gravity;
                tvMessage.LayoutParameters = messageLP;
                tvMessage.Text = item.Text;
                tvMessage.SetBackgroundResource(amIMessageSender
                    ? Resource.Drawable.bg_chat_message_right
                    : Resource.Drawable.bg_chat_message_left);

                tvTime.Text = item.SentTimeFormatted;

                // Sender and time are measured at their natural size. For example, a sender width
                // of 120 px, a margin of 16 px and a time width of 80 px make the bubble at least
                // 216 px wide, so the header row fits above short messages. Math.Max keeps any
                // larger minimum already set.
                var unspecified = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                tvSender.Measure(unspecified, unspecified);
                tvTime.Measure(unspecified, unspecified);

                tvMessage.SetMinWidth(Math.Max(tvMessage.MinWidth,
                    tvSender.MeasuredWidth + sidesMargin + tvTime.MeasuredWidth));

                // The edited params are applied, and Invalidate plus ForceLayout make the recycled
                // row redraw and re-measure with its new side and margins.
                llMessage.LayoutParameters = llMessageLP;
                llMessage.Invalidate();
                llMessage.ForceLayout();

                return convertView;
            });

            _adapter = adapter;
            adapter.Items = ViewModel.ChatMessages;
            _listView.Adapter = adapter;
        }

        private void ScrollToEnd(bool smoothScrolling = true)
        {
            // Post queues the work on the list's UI thread after pending layout, so this method is
            // safe to call from a Task continuation. It does nothing while the list is unset, the
            // adapter is empty or the user is scrolling. With 5 items, it targets position 4.
            _listView?.Post(() =>
            {
                if (_adapter != null && _adapter.Count > 0)
                {
                    if (!_isScrolling)
                    {
                        if (smoothScrolling)
                        {
                            _listView?.SmoothScrollToPosition(_adapter.Count - 1);
                        }
                        else
                        {
                            // SetSelection jumps straight to the last row without animation.
                            _listView?.SetSelection(_adapter.Count - 1);
                        }
                    }
                }
            });
        }

        private void OnSendReplyClick(object sender, EventArgs e)
        {
            if (ViewModel == null ||
				!IsAdded || IsRemoving || IsDetached)
			{
				return;
			}

            try
            {
                // The send starts before the box is cleared, because clearing fires
                // OnReplyTextChanged, which overwrites MessageToBeSent with the empty text. The
                // button is then disabled explicitly.
                ViewModel.SendChatMessageAsync();
                _etReply.Text = string.Empty;
                _btnSend.Enabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            if (ViewModel == null ||
				!IsAdded || IsRemoving || IsDetached)
			{
				return;
			}

            // The keyboard is hidden before CloseClick is raised, so it does not stay open over
            // the host once the chat closes.
            var imm = View?.Context?.GetSystemService("input_method") as InputMethodManager;
            imm?.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);

            CloseClick?.Invoke(this, e);
        }

        private void OnListViewScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            // Only a non-idle state that comes from this fragment's own list marks the user as
            // scrolling.
            _isScrolling = e.ScrollState != ScrollState.Idle && e.View == _listView;
        }

        private void OnListViewItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (_adapter == null)
            {
                return;
            }

            var pos = e.Position;
            // The position is bounds-checked against the adapter. The long-pressed message's text
            // is copied to the clipboard and a short Snackbar confirms it.
            if (pos > -1 && pos < _adapter.Count)
            {
                var clipboardManager = Context.GetSystemService("clipboard") as ClipboardManager;
                if (clipboardManager != null)
                {
                    clipboardManager.Text = _adapter.Items[pos].Text;
                    Snackbar.Make(View, Resources.GetString(Resource.String.message_copied), Snackbar.LengthShort).Show();
                }
            }
        }

        private void OnReplyTextChanged(object sender, TextChangedEventArgs e)
        {
            // Every edit is pushed into MessageToBeSent, and the button follows CanSend. Updates
            // stop once the view model reports IsDestroyed.
            if (_btnSend != null && _etReply != null && ViewModel != null && !ViewModel.IsDestroyed)
            {
                ViewModel.MessageToBeSent = _etReply.Text;
                _btnSend.Enabled = ViewModel.CanSend;
            }
        }

        /// <summary>
        /// async void because it is an event handler; the awaited delay simply lets a second scroll
        /// attempt run after the keyboard has settled.
        /// </summary>
        private async void OnReplyFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                // This is for when we drag the whole view so it's almost at the top
                // then we tap into the etreply to write a message. So we scroll to the
                // end.
                ScrollToEnd();
                // We do this 2 times, because we're not sure if things are drawn before or after
                // the focus change is occurring.
                await Task.Delay(500).ContinueWith(t => ScrollToEnd());
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a ChatMessages change triggers an auto-scroll. Other property changes are
            // ignored.
            if (e.PropertyName == nameof(ViewModel.ChatMessages))
            {
                if (_adapter != null && !_isScrolling)
                {
                    ScrollToEnd();
                }
            }
        }
    }
}
