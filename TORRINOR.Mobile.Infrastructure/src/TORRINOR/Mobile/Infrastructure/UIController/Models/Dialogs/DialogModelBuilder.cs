/*
 * Fluent builder that collects a dialog's id, priority, cancel flag, texts and buttons, then
 * creates a DialogModel from them. Each setter returns the builder so calls chain, and From copies
 * an existing DialogData. Make and Make<T> create the model and pass the builder to its
 * Initialize; a builder with no id gets a new GUID at that point.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs;
using System.Collections.Generic;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;

namespace TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs
{
    public class DialogModelBuilder
    {
        public string Id { get; private set; }
        public int Priority { get; private set; }
        public bool Cancelable { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public List<ButtonData> Buttons { get; private set; }

        /// <summary>
        /// The constructor is protected, so instances come from Create, From or a subclass.
        /// </summary>
        protected DialogModelBuilder(string id)
        {
            Id = id;
            Buttons = new List<ButtonData>();
        }

        public static DialogModelBuilder Create(string id = null)
        {
            return new DialogModelBuilder(id);
        }

        public static DialogModelBuilder From(DialogData source)
        {
            return Create(source.Id)
                .SetPriority(source.Priority)
                .SetCancelable(source.Cancelable)
                .SetTitle(source.Title)
                .SetMessage(source.Message)
                .SetButtons(source.Buttons);
        }
        
        /// <summary>
        /// Called with no argument, this turns cancelling on.
        /// </summary>
        public DialogModelBuilder SetCancelable(bool cancelable = true)
        {
            Cancelable = cancelable;
            return this;
        }
        
        public DialogModelBuilder SetPriority(int priority)
        {
            Priority = priority;
            return this;
        }
        
        public DialogModelBuilder SetTitle(string title)
        {
            Title = title;
            return this;
        }
        
        public DialogModelBuilder SetMessage(string message)
        {
            Message = message;
            return this;
        }
        
        public DialogModelBuilder AddButton(ButtonData button)
        {
            Buttons.Add(button);
            return this;
        }

        public DialogModelBuilder SetButtons(IEnumerable<ButtonData> buttons)
        {
            // Replaces any buttons added earlier, whereas AddButton appends.
            Buttons.Clear();
            foreach (ButtonData button in buttons)
            {
                Buttons.Add(button);
            }
            return this;
        }

        public IDialogModel Make()
        {
            // The generated id is stored on the builder, so a second Make from the same builder
            // reuses it instead of drawing a new one.
            if (Id == null) Id = Guid.NewGuid().ToString();
            DialogModel model = new DialogModel();
            model.Initialize(this);
            return model;
        }
        
        /// <summary>
        /// Same as Make, but the caller chooses a DialogModel subclass, which needs a public
        /// parameterless constructor.
        /// </summary>
        public T Make<T>() where T : DialogModel, new()
        {
            if (Id == null) Id = Guid.NewGuid().ToString();
            T model = new T();
            model.Initialize(this);
            return model;
        }
    }
}
