/*
 * Shows a cancelable warning dialog that lists the validation messages of a failed action, with OK
 * and Retry buttons that run callbacks supplied by the caller. Create sets up a builder with a
 * fixed ID on each call and passes it to DialogModelFactory.GetOrCreate. Show builds a
 * NotifiableList from the messages, subscribes to its CollectionChanged event, fills Message and
 * then schedules the dialog. Any later change to the list, including one from
 * RemoveConnectionMessages, goes through MessagesOnCollectionChanged to UpdateMessage. When
 * RemoveConnectionMessages leaves no messages, the dialog closes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class ActionFailedDialogModel : DialogModel
    {
        public const string ID = "ActionFailedDialogModelId";
        public const string RetryButtonId = "retry";
        public const string OkButtonId = "ok";

        /// <summary>
        /// The list this dialog is subscribed to; it is null before the first Show and after
        /// Dispose.
        /// </summary>
        private NotifiableList<IValidationMessage> _messages;
        private Action _retryAction;
        private Action _okAction;

        public override string Tag => "ActionFailedDialogModel";

        public static ActionFailedDialogModel Create()
        {
            var builder = DialogModelBuilder.Create(id: ID)
                .SetPriority(2)
                .SetCancelable()
                .SetTitle("Warning")
                .AddButton(new ButtonData { Id = OkButtonId, Label = "OK", Positivity = 0 })
                .AddButton(new ButtonData { Id = RetryButtonId, Label = "Retry", Positivity = 1 });

            return DialogModelFactory.GetOrCreate<ActionFailedDialogModel>(builder);
        }

        public void Show(
            IList<IValidationMessage> message,
            Action retryAction,
            Action okAction = null
            )
        {
            // Detach from the previous list before replacing it, so that changes to that list no
            // longer rewrite this dialog's Message.
            if (_messages != null)
                _messages.CollectionChanged -= this.MessagesOnCollectionChanged;

            _messages = new NotifiableList<IValidationMessage>(message);
            _messages.CollectionChanged += this.MessagesOnCollectionChanged;

            _retryAction = retryAction;
            _okAction = okAction;

            this.UpdateMessage();

            this.Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_messages != null)
            {
                _messages.CollectionChanged -= this.MessagesOnCollectionChanged;
                _messages = null;
            }

            _retryAction = null;
            _okAction = null;
        }

        public void RemoveConnectionMessages()
        {
            if (_messages == null) return;

            lock (_messages)
            {
                // ToArray collects the matches first, so the list is not being enumerated while
                // RemoveRange changes it.
                var connectionMessages = _messages.Where(x => x.Category == "Connection").ToArray();
                _messages.RemoveRange(connectionMessages);
            }

            // If only connection messages were left, for example two items both in category
            // "Connection", the count drops to 0 and the dialog closes.
            if (this._messages.Count == 0)
            {
                this.Close();
            }
        }

        private void UpdateMessage()
        {
            if (_messages != null)
            {
                List<string> messages = null;

                // Duplicate texts are shown once: messages "A", "B", "A" give the list "A", "B".
                lock (_messages)
                    messages = _messages?.Select(x => x?.Message)?.Distinct()?.ToList();

                if (messages != null)
                {
                    var sb = new StringBuilder();
                    // Each message is followed by a newline, so the example above becomes
                    // "A\nB\n", trailing newline included; a null message text adds just an empty
                    // line.
                    foreach (var message in messages)
                    {
                        sb.Append(message).Append("\n");
                    }

                    this.Message = sb.ToString();
                }
                else
                {
                    this.Message = null;
                }
            }
            else
            {
                this.Message = null;
            }
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            if (button.Id == RetryButtonId)
            {
                this._retryAction?.Invoke();
            }
            else if (button.Id == OkButtonId)
            {
                this._okAction?.Invoke();
            }

            // Returns true for every button, after running the matching callback if one was
            // supplied.
            return true;
        }

        private void MessagesOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.UpdateMessage();
        }
    }
}
