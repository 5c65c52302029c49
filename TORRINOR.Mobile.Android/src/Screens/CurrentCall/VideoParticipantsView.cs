/*
 * Wraps an inflated layout and manages its participants container, a linear layout that holds
 * participant tiles and confirmation views. Adding and removing goes through
 * TransitionManager.BeginDelayedTransition, so the layout change animates. Lookups scan the
 * container's children by type, so the container is the only record of what is shown. Disposing
 * unlinks each tile from its participant but leaves the tiles in the container.
 */
using System;
using System.Collections.Generic;
using Android.Support.Transitions;
using Android.Support.V7.Widget;
using Android.Views;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class VideoParticipantsView : IDisposable
    {
        private readonly View _view;
        private readonly LinearLayoutCompat _participantsContainer;
        private bool _disposed;

        public View View => _view;

        public VideoParticipantsView(View view)
        {
            _view = view;
            // The view must contain vParticipantsContainer; otherwise the field is null and later
            // calls throw.
            _participantsContainer = _view.FindViewById<LinearLayoutCompat>(Resource.Id.vParticipantsContainer);
        }

        /// <summary>
        /// Builds a new list on each call and skips children that are not VideoParticipantView,
        /// such as confirmation views.
        /// </summary>
        public IList<VideoParticipantView> VideoViews()
        {
            List<VideoParticipantView> videoParticipants = new List<VideoParticipantView>();

            for (int i = 0; i < _participantsContainer.ChildCount; i++)
            {
                VideoParticipantView vParticipant = _participantsContainer.GetChildAt(i) as VideoParticipantView;
                if (vParticipant != null)
                {
                    videoParticipants.Add(vParticipant);
                }
            }

            return videoParticipants;
        }

        public void AddParticipantView(VideoParticipantView participantView)
        {
            // BeginDelayedTransition must come before the change, because it records the layout as
            // it was before the change and animates to the new one.
            TransitionManager.BeginDelayedTransition(_participantsContainer);
            _participantsContainer.AddView(participantView);
        }

        public void RemoveParticipantView(VideoParticipantView participantView)
        {
            TransitionManager.BeginDelayedTransition(_participantsContainer);
            _participantsContainer.RemoveView(participantView);
        }

        /// <summary>
        /// Hiding keeps the tile in the container; only its own visibility and rendering change.
        /// </summary>
        public void HideParticipantView(VideoParticipantView participantView)
        {
            participantView.Hide();
        }

        public void ShowParticipantView(VideoParticipantView participantView)
        {
            participantView.Show();
        }

        /// <summary>
        /// Returns the first confirmation view with a matching id, or null when none is present.
        /// </summary>
        public ParticipantConfirmationView ParticipantConfirmationView(int participantId)
        {
            for (int i = 0; i < _participantsContainer.ChildCount; i++)
            {
                if (!(_participantsContainer.GetChildAt(i) is ParticipantConfirmationView pcv)) continue;
                if (pcv.ParticipantId == participantId)
                {
                    return pcv;
                }
            }

            return null;
        }

        public void AddParticipantConfirmationView(ParticipantConfirmationView participantConfirmationView)
        {
            TransitionManager.BeginDelayedTransition(_participantsContainer);
            _participantsContainer.AddView(participantConfirmationView);
        }

        public void RemoveParticipantConfirmationView(ParticipantConfirmationView participantConfirmationView)
        {
            TransitionManager.BeginDelayedTransition(_participantsContainer);
            _participantsContainer.RemoveView(participantConfirmationView);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Tiles are only unlinked, not removed or disposed, so their participants stop updating
        /// them and their tracks drop the renderers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    foreach (VideoParticipantView vParticipant in VideoViews())
                    {
                        vParticipant.SetParticipant(null);
                    }
                }

                _disposed = true;
            }
        }
    }
}
