/*
 * Looks dialogs up by id in the shared dialog storage before building new ones; the storage is
 * resolved once and kept in a static field.
 */
using TORRINOR.Mobile.Infrastructure.Common.Dialogs;
using TORRINOR.Mobile.Infrastructure.Common.IoC;

namespace TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs
{
    public class DialogModelFactory
    {
        private static Common.Interfaces.IDialogStorage _dialogs;

        private static Common.Interfaces.IDialogStorage Dialogs
        {
            get { return _dialogs ?? (_dialogs = IoCHelper.Resolve<Common.Interfaces.IDialogStorage>()); }
        }

        public static T GetOrCreate<T>(DialogModelBuilder builder) where T : DialogModel, new()
        {
            T model = default(T);
            if (builder.Id != null)
            {
                // A stored dialog of another type makes this cast throw. A found dialog is
                // returned as is, without applying the builder, and a newly made one is not put in
                // storage here.
                model = (T) Dialogs.Find(builder.Id);
            }

            return model ?? builder.Make<T>();
        }

        public static void DropIfExist(string id)
        {
            Dialogs.Drop(id);
        }
    }
}
