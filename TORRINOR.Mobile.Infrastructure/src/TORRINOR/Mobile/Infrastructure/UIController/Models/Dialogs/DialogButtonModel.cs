/*
 * Bindable model for one dialog button, built from ButtonData, that raises Click when pressed.
 * Label, Enabled and Visible notify bound views when they change, and Dispose removes every Click
 * handler.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Other;

namespace TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs
{
    public class DialogButtonModel : Notifiable, IDialogButtonModel
    {
        public event Action<DialogButtonModel> Click;

        /// <summary>
        /// The defaults "dismiss" and "&lt;Undefined&gt;" hold only until the constructor copies Id
        /// and Label from the source.
        /// </summary>
        public string Id { get; private set; } = "dismiss";
        public int Positivity { get; set; }

        private string _label = "<Undefined>";
        public string Label
        {
            get => _label;
            set
            {
                // Equal values return early, so a set that changes nothing raises no notification.
                if (_label == value) return;
                _label = value;
                OnPropertyChanged(nameof(Label));
            }
        }

        private bool _enabled = true;
        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }

        private bool _visible = true;
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value) return;
                _visible = value;
                OnPropertyChanged(nameof(Visible));
            }
        }
        
        public DialogButtonModel(ButtonData source)
        {
            Id = source.Id;
            Positivity = source.Positivity;
            Update(source);
        }

        /// <summary>
        /// Only Label is refreshed; Id and Positivity are left untouched, and Enabled and Visible
        /// are not taken from the data.
        /// </summary>
        public void Update(ButtonData source)
        {
            Label = source.Label;
        }

        public virtual void Dispose()
        {
            Click = null;
        }

        public void OnClick()
        {
            // Click fires regardless of Enabled or Visible, and nothing happens when no handler is
            // attached.
            Click?.Invoke(this);
        }
    }
}
