/*
 * Keeps dialog models keyed by Id, ordered by ascending Priority, and tracks the one at the head
 * as Current. Every mutation runs through Change. Change locks the list, logs and swallows any
 * exception from the mutation, and then resets Current to the first entry. Events fire only after
 * the lock is released: first CurrentDialogChanged if the head changed, then DialogAdded or
 * DialogRemoved for the affected models.
 */
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORRINOR.Mobile.Infrastructure.Common.Dialogs
{
    public class DialogQueue : IDialogStorage
    {
        /// <summary>
        /// Set only inside Change, to the list head after each mutation; null when the queue is
        /// empty.
        /// </summary>
        public IDialogModel Current { get; private set; }

        public event Action<IDialogModel, IDialogModel> CurrentDialogChanged;
        public event Action<IDialogModel> DialogAdded;
        public event Action<IDialogModel> DialogRemoved;

        /// <summary>
        /// Linear search by Id under the lock; returns null when no dialog matches, and throws
        /// ArgumentNullException for a null Id.
        /// </summary>
        public IDialogModel Find(string id)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            lock (_dialogs)
            {
                return _dialogs.FirstOrDefault(d => d.Id == id);
            }
        }

        /// <summary>
        /// Returns false on a duplicate Id or when the insertion threw; in both cases DialogAdded
        /// is not raised.
        /// </summary>
        public bool Put(IDialogModel dialog)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            if (dialog.Id == null)
            {
                throw new NullReferenceException("Dialog identifier can't be null.");
            }
            // Stays false if Insert throws, because Change catches and logs the exception instead
            // of rethrowing it.
            bool success = false;
            Change(() =>
            {
                success = Insert(dialog);
            });

            if (success)
            {
                DialogAdded?.Invoke(dialog);
            }

            return success;
        }

        /// <summary>
        /// Reuses the queued model with the same Id and updates it from data; otherwise it builds a
        /// new model. Data with a null Id always builds a new model.
        /// </summary>
        public bool Put(DialogData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            IDialogModel model = null;
            if (data.Id != null)
            {
                model = Find(data.Id);
            }

            if (model == null)
            {
                model = DialogModelBuilder.From(data).Make();
            }
            else
            {
                // The updated model keeps its list position, and the Put below finds its Id
                // already queued, so it returns false and raises no DialogAdded.
                model.Update(data);
            }

            return Put(model);
        }

        /// <summary>
        /// An unknown Id changes nothing and raises no event.
        /// </summary>
        public void Drop(string dialogId)
        {
            IDialogModel removed = null;
            Change(() => removed = Remove(dialogId));
            if (removed != null)
            {
                DialogRemoved?.Invoke(removed);
            }
        }

        /// <summary>
        /// Drops every queued model whose runtime type is T, derives from T or implements T.
        /// </summary>
        public void DropAll<T>()
        {
            DropAll(d => d is T);
        }

        public void DropAll(Func<IDialogModel, bool> predicate)
        {
            IList<IDialogModel> removed = null;
            // Matching models are collected during the mutation and announced one by one after the
            // lock is released; if none match, no event fires.
            Change(() => removed = RemoveAll(predicate));
            if (removed != null)
            {
                foreach (var dialog in removed)
                {
                    DialogRemoved?.Invoke(dialog);
                }
            }
        }

        /// <summary>
        /// Captures Current, runs mutate under the lock, recomputes Current, and raises
        /// CurrentDialogChanged outside the lock if the head is now a different instance. Returns
        /// false when mutate threw.
        /// </summary>
        private bool Change(Action mutate)
        {
            IDialogModel oldDialog;
            var success = true;
            lock (_dialogs)
            {
                oldDialog = Current;
                try
                {
                    mutate();
                }
                catch (Exception e)
                {
                    success = false;
                    LogHelper.Error(e);
                }
                // Recomputed even after a failed mutation, so Current always matches the list
                // head.
                Current = _dialogs.FirstOrDefault();
            }

            // Reference comparison, so updating the head model in place does not count as a
            // change.
            if (oldDialog != Current)
            {
                CurrentDialogChanged?.Invoke(oldDialog, Current);
            }

            return success;
        }

        private bool Insert(IDialogModel dialog)
        {
            if (_dialogs.Any(d => d.Id == dialog.Id))
            {
                return false;
            }

            // Inserts before the first model with a strictly greater Priority, so equal priorities
            // keep their arrival order. Example: priorities 1,2,2,5 plus a new 2 gives index 3,
            // yielding 1,2,2,2,5.
            var index = _dialogs.FindIndex(d => d.Priority > dialog.Priority);
            // No queued model has a greater Priority, so the new one goes to the end.
            if (index < 0)
            {
                index = _dialogs.Count;
            }
            _dialogs.Insert(index, dialog);

            return true;
        }

        private IDialogModel Remove(string dialogId)
        {
            var dialog = _dialogs.Find(d => d.Id == dialogId);
            if (dialog != null)
            {
                _dialogs.Remove(dialog);
            }

            return dialog;
        }

        private IList<IDialogModel> RemoveAll(Func<IDialogModel, bool> predicate)
        {
            // ToList materializes the matches before removal, so the returned list is unaffected
            // by later changes to _dialogs.
            var removed = _dialogs.Where(predicate).ToList();

            foreach (var dialog in removed)
            {
                _dialogs.RemoveAll(d => predicate(d));
            }

            return removed;
        }

        /// <summary>
        /// Sorted by ascending Priority; it is also the lock object for Find and Change.
        /// </summary>
        readonly List<IDialogModel> _dialogs = new List<IDialogModel>();
    }
}
