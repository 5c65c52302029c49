/*
 * Wraps an already inflated view that holds a horizontally scrolling row of VoiceParticipantView
 * items, without being a view itself. Callers add and remove participant views through it, and
 * each change is animated by a delayed transition on the row container.
 */
using System;
using System.Collections.Generic;
using Android.Support.Transitions;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using HorizontalScrollView = Android.Widget.HorizontalScrollView;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class VoiceParticipantsView : IDisposable
    {
        private readonly View _view;
        private readonly HorizontalScrollView _scrollView;
        private readonly LinearLayoutCompat _participantsContainer;
        
        private bool _disposed;

        public View View => _view;

        public VoiceParticipantsView(View view)
        {
            _view = view;

            // Both lookups run once. The given view must contain the scroll and participants ids,
            // or these fields are null.
            _scrollView = _view.FindViewById<HorizontalScrollView>(Resource.Id.scroll);
            _participantsContainer = _view.FindViewById<LinearLayoutCompat>(Resource.Id.participants);
        }
        
        /// <summary>
        /// Builds a new list on each call, in child order, skipping any child that is not a
        /// VoiceParticipantView. Changing the returned list does not alter the layout.
        /// </summary>
        public IList<VoiceParticipantView> ParticipantViews()
        {
            var result = new List<VoiceParticipantView>();
            for (var i = 0; i < _participantsContainer.ChildCount; i++)
            {
                if (_participantsContainer.GetChildAt(i) is VoiceParticipantView participant)
                {
                    result.Add(participant);
                }
            }

            return result;
        }

        public void AddParticipantView(VoiceParticipantView participantView)
        {
            // The transition must begin before the child changes, so the framework captures the
            // old layout and animates to the new one.
            TransitionManager.BeginDelayedTransition(_participantsContainer);
            _participantsContainer.AddView(participantView);
        }

        public void RemoveParticipantView(VoiceParticipantView participantView)
        {
            TransitionManager.BeginDelayedTransition(_participantsContainer);
            _participantsContainer.RemoveView(participantView);
        }

        #region Disposing
        
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;
        }
        #endregion
    }
}
