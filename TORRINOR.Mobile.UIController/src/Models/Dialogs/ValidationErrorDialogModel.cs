/*
 * Warning dialog that lists validation messages, one per line, with a single OK button. Show wraps
 * the messages in a NotifiableList and subscribes to its change event, so the dialog text is
 * rebuilt whenever the list changes, then schedules the dialog. RemoveConnectionMessages drops
 * messages whose Category is "Connection" and closes the dialog once none remain. Dispose
 * unsubscribes and clears the list and the optional OK callback.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class ValidationErrorDialogModel : DialogModel
    {
        public const string ID = "ValidationErrorDialogId";
        public const string OkButtonId = "ok";

        #region Properties

        NotifiableList<IValidationMessage> _messages;
        Action _okAction;


        #endregion

        #region DialogModel methods' implementations

        public override string Tag => "ValidationErrorDialogModel";
        #endregion

        public static ValidationErrorDialogModel Create()
        {
            var builder = DialogModelBuilder.Create(ID)
                .SetPriority(2)
                .SetCancelable(true)
                .SetTitle("Warning")
                .AddButton(new ButtonData() {Id = OkButtonId, Label = "OK", Positivity = 0})
                ;
            return DialogModelFactory.GetOrCreate<ValidationErrorDialogModel>(builder);
        }

        public void Show(System.Collections.Generic.IList<IValidationMessage> message, Action okAction = null)
        {
            // Unsubscribing from the previous list stops its later changes from rewriting this
            // dialog's message.
            if (_messages != null)
                _messages.CollectionChanged -= MessagesOnCollectionChanged;


            _messages = new NotifiableList<IValidationMessage>(message);
            _messages.CollectionChanged += MessagesOnCollectionChanged;
            // The text is built before scheduling, so the dialog already shows the messages when
            // it appears.
            UpdateMessage();
            _okAction = okAction;
            Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_messages != null)
            {
                _messages.CollectionChanged -= MessagesOnCollectionChanged;
                _messages = null;
            }
            _okAction = null;
        }

        public void RemoveConnectionMessages()
        {
            if (_messages == null)
                return;

            // Locking on the list itself is the same lock UpdateMessage takes while reading, so
            // removal and reading do not interleave.
            lock (_messages)
            {
                var toRemove = _messages.Where(x => x.Category == "Connection").ToArray();
                _messages.RemoveRange(toRemove);
            }

            // With two Connection messages and nothing else, both are removed, Count becomes 0 and
            // the dialog closes.
            if (_messages.Count == 0)
                Close();
        }

        void UpdateMessage()
        {
            if (_messages != null)
            {
                StringBuilder sb = new StringBuilder();
                System.Collections.Generic.List<string> messages;
                lock (_messages)
                {
                    // The snapshot is taken under the lock and the text is built outside it.
                    // Duplicate texts appear once, so A, A, B gives "A\nB\n" with every line, the
                    // last included, ending in a newline.
                    messages = _messages.Select(x => x.Message).Distinct().ToList();
                }
                foreach (var message in messages)
                {
                    sb.Append(message).Append("\n"); 
                }
                Message = sb.ToString();
            }
            else
                Message = null;
        }


        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            // The optional callback runs only for OK.
            if (button.Id == OkButtonId)
                _okAction?.Invoke();
            return true;
        }

        /// <summary>
        /// Any change to the list rebuilds the whole message from scratch.
        /// </summary>
        void MessagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateMessage();
        }

    }
}
