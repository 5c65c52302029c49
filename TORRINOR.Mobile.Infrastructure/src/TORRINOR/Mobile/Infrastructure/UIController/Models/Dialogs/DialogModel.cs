/*
 * Model of a dialog's title, message and buttons, with a lifecycle tied to a dialog storage
 * resolved from the container. Initialize copies a builder's state and subscribes to each button.
 * A click runs the OnButtonClick hook, raises ButtonClick, then closes the dialog if the hook
 * allows it. Schedule marks the dialog opened and puts it in storage; Close drops it by Id and
 * raises Dismissed; Dispose clears events and buttons.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.Other;

namespace TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs
{
    public class DialogModel : Notifiable, IDialogModel, IDisposable
    {
        private string _title;
        private string _message;
        private DialogButtonModel[] _buttons;

        public virtual string Tag => "DialogModel";

        public string Id { get; private set; }
        
        public bool IsOpened { get; private set; }
        public bool Cancelable { get; private set; }
        public int Priority { get; private set; }
        
        public string Title
        {
            get => _title;
            protected set
            {
                if (_title == value) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Message
        {
            get => _message;
            protected set
            {
                if (_message == value) return;
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Returns the internal array itself, not a copy.
        /// </summary>
        public IDialogButtonModel[] Buttons => _buttons;
        
        public event Action<IDialogModel, IDialogButtonModel> ButtonClick;
        public event Action<IDialogModel> Dismissed;
        
        public void Initialize(DialogModelBuilder builder)
        {
            LogHelper.Call(Tag, nameof(Initialize), "Builder.Id: " + builder.Id);
            if (builder.Id == null)
            {
                throw new NullReferenceException("builder id");
            }

            Id = builder.Id;
            Cancelable = builder.Cancelable;
            Priority = builder.Priority;
            // These fields are written directly, so no change notifications fire during setup,
            // unlike Update, which goes through the setters.
            _title = builder.Title;
            _message = builder.Message;
            // Buttons are copied from the builder's list here, so later changes to the builder do
            // not reach this model.
            _buttons = builder.Buttons.Select(b => new DialogButtonModel(b)).ToArray();
            
            foreach (DialogButtonModel o in _buttons)
            {
                o.Click += HandleButtonClick;
            }
        }
        
        public virtual void Update(DialogData data)
        {
            LogHelper.Call(Tag, nameof(Update), $"data '{nameof(data.Id)}'={data.Id}");
            // Update applies only to the dialog it was built for; data with another Id throws.
            if (data.Id != Id) throw new InvalidOperationException();
            
            Title = data.Title;
            Message = data.Message;
            foreach (ButtonData buttonData in data.Buttons)
            {
                // Buttons are matched by Id; data for an unknown Id is ignored, and this never
                // adds or removes buttons.
                DialogButtonModel o = _buttons.FirstOrDefault(b => b.Id == buttonData.Id);
                o?.Update(buttonData);
            }
        }

        public IDialogButtonModel FindButton(string id)
        {
            return _buttons.FirstOrDefault(b => b.Id == id);
        }
        
        protected DialogButtonModel GetButton(string id)
        {
            return _buttons.FirstOrDefault(b => b.Id == id);
        }

        protected virtual bool Schedule()
        {
            // IsOpened is set before Put, whatever Put returns.
            IsOpened = true;
            return IoCHelper.Resolve<Common.Interfaces.IDialogStorage>().Put(this);
        }
        
        public void Close()
        {
            // The guard makes a repeated Close a no-op, so Dismissed fires at most once per
            // opening.
            if (!IsOpened) return;
            IsOpened = false;
            IoCHelper.Resolve<Common.Interfaces.IDialogStorage>().Drop(Id);
            Dismissed?.Invoke(this);
        }

        public virtual void Dispose()
        {
            LogHelper.Call(Tag, nameof(Dispose), null);
            Dismissed = null;
            ButtonClick = null;
            foreach (DialogButtonModel b in _buttons)
            {
                b.Dispose();
            }

            // Update and the button lookups read _buttons, so they must not be used after Dispose.
            _buttons = null;
        }
        
        private void HandleButtonClick(DialogButtonModel button)
        {
            // The hook decides first, subscribers then see the click while the dialog is still
            // open, and Close runs last.
            bool canClose = OnButtonClick(button);
            ButtonClick?.Invoke(this, button);
            if (canClose) Close();
        }
        
        protected virtual bool OnButtonClick(IDialogButtonModel button)
        {
            // By default every button closes the dialog; an override returns false to keep it
            // open.
            return true;
        }
    }
}
