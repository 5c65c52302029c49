// Example: the client app without screens. It signs in as the client it is given and takes typed commands, one for each
// client job, each going through the view model that a client screen would use. It prints the call state as it changes,
// the interpreter found, the call's chat messages and participants, and each dialog that the view models show, with its
// buttons; `press` answers the dialog, as a screen's enabled button would.
// Run: dotnet run --project examples/ClientApp -- <server url> <email> <password>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Chat;
using TORRINOR.Mobile.Domain.Models.CurrentCall;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Models.Appointment;
using TORRINOR.Mobile.UIController.Models.ClientApp;
using TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings;
using TORRINOR.Mobile.UIController.Models.Common;
using TORRINOR.Mobile.UIController.Models.CustomFields;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using static TORRINOR.Examples.ClientContainer;

namespace TORRINOR.Examples
{
    /// <summary>
    /// Keeps the session in static fields shared by every command: the home view model, the open
    /// pre-call form, the current call and the profile. It also keeps the last interpreter and
    /// scheduled-call text printed, so that only changes are printed.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed at start, for an unknown command, and when a command lacks a word, because the
        /// missing word's index throws IndexOutOfRangeException, which Main catches.
        /// </summary>
        const string Help = @"quick [n]                                   list the quick dials, or dial number n
call <language> <service> <gender> <voice|video>   an on-demand call: opens its pre-call form
field <n> <answer>                          answer question n of the pre-call form
submit                                      check the pre-call form and place the call
redial                                      the call offered for redial: opens its pre-call form
scheduled | join | begin                    today's next scheduled call: show it, join or leave it, begin it
rollover | hangup                           in a call: roll a ringing video call over to audio, end the call
chat <text>                                 in a call: send a message in the call's chat
dial <number> | mute <n> on|off | remove <n>   in a call: add a third party by phone; mute or remove participant n
share link|email                            in a call: the link to join it, or the invitation e-mail
rate <call quality> <interpreter>           rate the call that ended (1-5 each)
profile [first|last|language|service <value>]   show the profile, or change one field and save it
press <button>                              answer the dialog shown
quit";

        static ClientHomeViewModel _home;
        static PrecallFormViewModel _form;
        static ClientCallProcessViewModel _call;
        static ClientSettingsViewModel _profile;
        /// <summary>
        /// Each holds the text printed last; the event handlers compare against it so that repeated
        /// events print nothing new.
        /// </summary>
        static string _interpreter, _scheduled;

        /// <summary>
        /// Resolved through IoCHelper on every access rather than stored; both are first used only
        /// after SignIn.
        /// </summary>
        static IClientCallStateManager Calls => IoCHelper.Resolve<IClientCallStateManager>();

        static IDialogStorage Dialogs => IoCHelper.Resolve<IDialogStorage>();

        /// <summary>
        /// Returns 2 for wrong arguments, 1 when sign-in fails (after printing the validation
        /// errors) and 0 on quit; events are subscribed only after a successful sign-in.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: dotnet run --project examples/ClientApp -- <server url> <email> <password>");
                return 2;
            }
            // SignIn comes from ClientContainer through using static; a null result means the
            // sign-in failed.
            _home = SignIn(args[0], args[1], args[2]);
            if (_home == null)
            {
                PrintErrors();
                return 1;
            }
            // Prints every dialog when it is shown, with its title, message and visible buttons;
            // the hidden dialog is ignored.
            Dialogs.CurrentDialogChanged += (hidden, shown) =>
            {
                if (shown != null)
                    Console.WriteLine($"[dialog] {Flat(shown.Title)}{(string.IsNullOrEmpty(shown.Message) ? "" : ": " + Flat(shown.Message))}  {Buttons(shown)}");
            };
            Calls.CallerStateChanged += OnCallState;
            _home.OnDemandCallViewModel.PropertyChanged += (s, e) =>
            {
                // Only a non-null RedialInfo is announced; clearing the offer prints nothing.
                if (e.PropertyName == nameof(OnDemandCallViewModel.RedialInfo) && _home.OnDemandCallViewModel.RedialInfo != null)
                    Console.WriteLine($"redial offered: {_home.OnDemandCallViewModel.RedialName}, {_home.OnDemandCallViewModel.RedialLanguages}");
            };
            _home.ScheduledAppointmentsViewModel.PropertyChanged += (s, e) =>
            {
                // PrintScheduled(false) prints only when the text differs from the last one
                // printed.
                if (e.PropertyName == nameof(ScheduledAppointmentsViewModel.NextScheduledCallModel))
                    PrintScheduled(false);
            };
            Console.WriteLine($"Signed in as {args[1]}; call state {Calls.State}\n{Help}");
            // true forces the print, so the starting scheduled-call state is always shown.
            PrintScheduled(true);
            for (;;)
            {
                Console.Write("> ");
                // End of input (ReadLine returns null) acts as quit; RemoveEmptyEntries makes an
                // empty line give no words, which Run skips.
                var words = (Console.ReadLine() ?? "quit").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.FirstOrDefault() == "quit")
                    return 0;
                try
                {
                    // Blocking on the command keeps commands one at a time. GetResult rethrows the
                    // command's own exception, not an AggregateException, so the catches below
                    // match it by type.
                    Ui(() => Run(words)).GetAwaiter().GetResult();
                }
                catch (IndexOutOfRangeException)
                {
                    // A missing argument word, such as "call English" with nothing after it,
                    // indexes past the array and shows the help.
                    Console.WriteLine(Help);
                }
                catch (Exception e)
                {
                    // Any other failure, including the checks Run throws, prints its message and
                    // the loop goes on.
                    Console.WriteLine("!! " + e.Message);
                }
            }
        }

        /// <summary>One command, on the UI thread.</summary>
        static async Task Run(string[] w)
        {
            var onDemand = _home.OnDemandCallViewModel;
            var scheduled = _home.ScheduledAppointmentsViewModel;
            // A null first word means the line was empty.
            switch (w.FirstOrDefault())
            {
                case null:
                    break;
                case "quick":
                    var quick = _home.QuickDialViewModel;
                    await quick.Load();
                    // The dial number counts from 1, so "quick 2" dials Dials[1]; Load runs first
                    // so the list is current.
                    if (w.Length > 1)
                        quick.TryMakeCall(quick.Dials[int.Parse(w[1]) - 1]);
                    else
                        for (var i = 0; i < quick.Dials.Count; i++)
                            Console.WriteLine($"  {i + 1}. {quick.Dials[i].Text}, {quick.Dials[i].ServiceType}");
                    break;
                case "call":
                    // Video first: it narrows the languages offered.
                    onDemand.IsVideo = w[4] == "video";
                    // Pick matches the item's text or value ignoring case and spaces, so the typed
                    // word must name one of the offered items.
                    onDemand.Language = Pick(onDemand.GetLanguages(), w[1]);
                    onDemand.ServiceType = Pick(onDemand.GetServiceTypes(), w[2]);
                    onDemand.GenderToCall = Pick(onDemand.GetGenders(), w[3]);
                    // LoadPrecallForm gives null when there is no form; Open then places the call
                    // directly through TryMakeCall.
                    await Open(await onDemand.LoadPrecallForm(), () => onDemand.TryMakeCall());
                    break;
                case "redial":
                    if (onDemand.RedialInfo == null)
                        throw new InvalidOperationException("No call is offered for redial now.");
                    // Redial takes the same path, with the redial flag set on both the form load
                    // and the direct call.
                    await Open(await onDemand.LoadPrecallForm(isRedial: true), () => onDemand.TryMakeCall(redial: true));
                    break;
                case "field":
                    // The question number counts from 1, and the answer is all later words joined
                    // by single spaces; "field 2 New York" answers the second question with "New
                    // York".
                    Answer(Form.CustomFields[int.Parse(w[1]) - 1], string.Join(' ', w.Skip(2)));
                    PrintForm();
                    break;
                case "submit":
                    // The form is closed only when submitting succeeds; after a failed check it
                    // stays open so that answers can be corrected with field.
                    if (await Form.TrySubmitAndMakeCall())
                        _form = null;
                    break;
                case "scheduled":
                    // Reloads from the server, then prints the state even if its text is
                    // unchanged.
                    await scheduled.LoadFromServer();
                    PrintScheduled(true);
                    break;
                case "join":
                    await scheduled.JoinOrLeaveScheduledCall();
                    break;
                case "begin":
                    if (!scheduled.CanBeginCall)
                        throw new InvalidOperationException("Both sides must have joined the scheduled call.");
                    await scheduled.TryMakeScheduledCall();
                    break;
                case "rollover":
                    await Call.RolloverVideoCall();
                    break;
                case "hangup":
                    Call.FinishCallWithConfirmation();
                    break;
                case "chat":
                    // The words are rejoined with single spaces, so the spacing typed is not kept.
                    Call.MessageToBeSent = string.Join(' ', w.Skip(1));
                    // The chat's send button is enabled only for a message that is not blank.
                    if (!Call.CanSend)
                        throw new ArgumentException("Type the message: chat <text>.");
                    if (!await Call.SendChatMessageAsync())
                        throw new InvalidOperationException("The message was not sent.");
                    break;
                case "dial":
                    // The add button shows only while a third party can be added; the dial pad's call button is enabled
                    // only for a possible number, as formatted while it is typed.
                    if (!Call.CanAddThirdParty)
                        throw new InvalidOperationException("No third party can be added to this call now.");
                    // The typed parts are joined with no separator before formatting; "dial +44 20
                    // 1234" passes "+44201234".
                    var number = Call.ShareCallViewModel.FormattedPhoneNumber(string.Join("", w.Skip(1)));
                    if (!Call.ShareCallViewModel.IsPossibleNumber(number))
                        throw new ArgumentException($"'{number}' is not a phone number: dial +<country code><number>.");
                    Console.WriteLine("Calling.");
                    if (!await Call.ShareCallViewModel.Dial(number))
                        Console.WriteLine("Failed.");
                    break;
                case "mute":
                    // Only "on" and "off" are accepted; the participant number counts from 1 in
                    // the call's listed order.
                    var mute = w[2] switch { "on" => true, "off" => false, _ => throw new ArgumentException("mute <n> on|off") };
                    if (!await Call.MuteThirdPartyAsync(mute, Participant(w[1]).ParticipantId))
                        throw new InvalidOperationException("Only a connected participant can be muted.");
                    break;
                case "remove":
                    if (!await Call.HangUpThirdPartyAsync(Participant(w[1]).ParticipantId))
                        throw new InvalidOperationException("The participant was not removed.");
                    break;
                case "share":
                    // A link or e-mail that cannot be made shows the error dialog.
                    if (w[1] != "link" && w[1] != "email")
                        throw new ArgumentException("share link|email");
                    // The { } pattern matches only a non-null result, so a null link or e-mail
                    // prints nothing here.
                    if (w[1] == "link" && await Call.ShareCallViewModel.ShareLink() is { } link)
                        Console.WriteLine("link: " + link);
                    else if (w[1] == "email" && await Call.ShareCallViewModel.ShareEmail() is { } email)
                        Console.WriteLine($"e-mail: {email.Subject}\n{email.Body.TrimEnd()}");
                    break;
                case "rate":
                    // Rating works only while the call-rating dialog is the current dialog.
                    if (!(Dialogs.Current is CallRateDialogModel rating))
                        throw new InvalidOperationException("No call is waiting for a rating.");
                    (rating.CallQuality, rating.Rating) = (int.Parse(w[1]), int.Parse(w[2]));
                    Press(rating, CallRateDialogModel.RateButtonId);
                    break;
                case "profile":
                    await Profile(w);
                    break;
                case "press":
                    // The button is named by all the words after "press", matched against a label
                    // ignoring case and spaces, or against its Id.
                    Press(Dialogs.Current ?? throw new InvalidOperationException("No dialog is shown."), string.Join(' ', w.Skip(1)));
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        /// <summary>
        /// Form and Call throw a readable error instead of returning null when nothing is open.
        /// </summary>
        static PrecallFormViewModel Form => _form ?? throw new InvalidOperationException("No pre-call form is open: call or redial first.");

        static ClientCallProcessViewModel Call => _call ?? throw new InvalidOperationException("No call is in progress.");

        /// <summary>Shows the pre-call form; a company without one places the call at once.</summary>
        static async Task Open(PrecallFormViewModel form, Func<Task<bool>> callWithoutForm)
        {
            // Set even when null, which closes any earlier form, so a stale form can't be
            // submitted after a call placed without one.
            _form = form;
            if (form == null)
            {
                await callWithoutForm();
                return;
            }
            Console.WriteLine($"pre-call form: {form.LanguagesFormated}, {form.ServiceType?.Name}, {form.GenderToCallFormated}, {form.CallType}");
            PrintForm();
        }

        /// <summary>
        /// Numbers questions from 1, as field expects; choice questions list every option, with [x]
        /// on the chosen ones.
        /// </summary>
        static void PrintForm()
        {
            for (var i = 0; i < _form.CustomFields.Count; i++)
            {
                var field = _form.CustomFields[i];
                // Check box values are cast to int? to fit Choices, and a null value shows nothing
                // checked; other field kinds are listed but not answered here.
                var answer = field switch
                {
                    TextBoxFieldModel text => text.Value,
                    TextAreaFieldModel text => text.Value,
                    SelectListFieldModel list => Choices(list.Options, list.Value),
                    RadioGroupFieldModel radio => Choices(radio.Options, radio.Value),
                    CheckBoxFieldModel box => Choices(box.Options, box.Value?.Cast<int?>().ToArray() ?? new int?[0]),
                    _ => "(not answered here)"
                };
                Console.WriteLine($"  {i + 1}. {field.Label}{(field.Required ? " (required)" : "")}: {answer}");
            }
        }

        /// <summary>
        /// params lets a select or radio field pass its single value, and a check box its whole
        /// array.
        /// </summary>
        static string Choices(List<FieldOptionsModel> options, params int?[] chosen) =>
            string.Join("  ", options.Select(o => (chosen.Contains(o.Id) ? "[x] " : "[ ] ") + o.Name));

        /// <summary>
        /// Text fields take the answer as typed; choice fields take the Id of the option whose name
        /// matches, and a check box gets one more option per command through AddSelectedValue.
        /// </summary>
        static void Answer(CustomFieldModelBase field, string answer)
        {
            switch (field)
            {
                case TextBoxFieldModel text: text.Value = answer; break;
                case TextAreaFieldModel text: text.Value = answer; break;
                case SelectListFieldModel list: list.SetSelectedValue(Option(list.Options, answer)); break;
                case RadioGroupFieldModel radio: radio.SetSelectedValue(Option(radio.Options, answer)); break;
                case CheckBoxFieldModel box: box.AddSelectedValue(Option(box.Options, answer)); break;
                default: throw new NotSupportedException("This example answers text, list, radio and check box questions.");
            }
        }

        /// <summary>
        /// A name matching no option throws with the list of valid names.
        /// </summary>
        static int Option(List<FieldOptionsModel> options, string name) =>
            options.FirstOrDefault(o => Same(o.Name, name))?.Id ?? throw new ArgumentException("Choose one of: " + string.Join(", ", options.Select(o => o.Name)));

        static async Task Profile(string[] w)
        {
            // Created once, then loaded on first use or on a bare "profile"; a field change reuses
            // the loaded values, so the other fields are saved as they were.
            if (_profile == null || w.Length == 1)
            {
                _profile ??= ModelFactory.Create<ClientSettingsViewModel>();
                await _profile.Load();
            }
            if (w.Length > 1)
            {
                // The value is every word after the field name; "profile language Brazilian
                // Portuguese" gives "Brazilian Portuguese", which Pick matches ignoring spaces.
                var value = string.Join(' ', w.Skip(2));
                switch (w[1])
                {
                    case "first": _profile.FirstName = value; break;
                    case "last": _profile.LastName = value; break;
                    case "language": _profile.NativeLanguageItemModel = Pick(_profile.GetLanguages(), value); break;
                    case "service": _profile.DefaultServiceLevelItemModel = Pick(_profile.GetServiceTypes(), value); break;
                    default: throw new ArgumentException("profile first|last|language|service <value>");
                }
                // Saves the changed field together with the other loaded values; messages left in
                // the validation container are printed next and cleared.
                await _profile.SaveAccountInfo();
                // The settings screen shows these beside its fields.
                PrintErrors();
            }
            Console.WriteLine($"profile: {_profile.FirstName} {_profile.LastName}, {_profile.Email}, native language {_profile.NativeLanguageItemModel?.Text}, " +
                              $"default service {_profile.DefaultServiceLevelItemModel?.Text}");
        }

        /// <summary>The client's call state; the call screen's view model from the search until the call is finished.</summary>
        static void OnCallState(object sender, EventArgs e)
        {
            var state = Calls.State;
            Console.WriteLine("call: " + state);
            // One view model per call: it is made only while none exists and the state is
            // searching, calling or in progress; later state changes reuse it.
            if (_call == null && (Calls.IsInState(ClientCallerStateEnum.Searching) || state == ClientCallerStateEnum.Calling || state == ClientCallerStateEnum.InProgress))
            {
                // The local call keeps the handlers bound to this instance even after _call is
                // reset to null.
                var call = _call = ModelFactory.Create<ClientCallProcessViewModel>();
                // Clearing both lets the next call build a new view model and print its
                // interpreter again.
                _call.CallFinished += (s, a) => (_call, _interpreter) = (null, null);
                _call.PropertyChanged += (s, a) =>
                {
                    if (a.PropertyName == nameof(ClientCallProcessViewModel.ChatMessages))
                        PrintChat(call, call.ChatMessages.Last());
                };
                _call.ThirdPartyParticipantUpdated += (s, a) => PrintParticipant(call, a.thirdPartyParticipant, a.notification);
                _call.ThirdPartyParticipantRemoved += (s, a) => PrintParticipant(call, a.thirdPartyParticipant, a.notification);
                // Started without awaiting, because this runs inside the state-change event
                // handler.
                _ = _call.Load();
            }
            // The interpreter is printed only when the call has one whose name differs from the
            // one printed last.
            if (_call?.HasInterpreter == true && _call.InterlocutorFullName != _interpreter)
                Console.WriteLine($"interpreter: {Flat(_interpreter = _call.InterlocutorFullName)}, {_call.InterlocutorCompany}");
        }

        /// <summary>As the chat lists a message: from me, from the interpreter, or from a participant by name.</summary>
        static void PrintChat(ClientCallProcessViewModel call, ChatMessageModel message)
        {
            // The sender is "Me" for the user's own id and the interpreter for any other user id.
            // A participant id gives that participant's name, or null if the participant is no
            // longer listed. Anything else leaves the sender blank.
            var sender = message.UserId == call.UserId ? "Me" : message.UserId != null ? Flat(call.InterlocutorFullName) :
                message.ThirdPartyParticipantId != null ? call.ThirdPartyParticipant(message.ThirdPartyParticipantId.Value)?.Name : null;
            Console.WriteLine($"[chat] {sender}: {message.Text}");
        }

        /// <summary>A participant as listed (its number in the list, or removed), with the view model's notice.</summary>
        static void PrintParticipant(ClientCallProcessViewModel call, ThirdPartyParticipant participant, Notification notification)
        {
            // IndexOf gives -1 for a participant not in the list, so n is 0 and the line says
            // removed.
            var n = call.ThirdPartyParticipants().IndexOf(participant) + 1;
            Console.WriteLine($"participant {(n > 0 ? n.ToString() : "removed")}: {participant.Name}, {participant.StatusId}, {(participant.IsMuted ? "muted" : "not muted")}" +
                              (notification == null ? "" : "  (" + notification.Message + ")"));
        }

        /// <summary>
        /// n counts from 1; ElementAtOrDefault gives null outside the list (0 gives index -1),
        /// which becomes the ArgumentException.
        /// </summary>
        static ThirdPartyParticipant Participant(string n) =>
            Call.ThirdPartyParticipants().ElementAtOrDefault(int.Parse(n) - 1) ?? throw new ArgumentException($"No participant {n} is listed.");

        static void PrintScheduled(bool always)
        {
            var scheduled = _home.ScheduledAppointmentsViewModel;
            var next = scheduled.NextScheduledCallModel;
            // Checked in order: both joined, then joined alone, then able to join, otherwise not
            // open yet; IsOPI prints voice, otherwise video.
            var text = next == null ? "no scheduled call today" :
                $"scheduled call {next.AppointmentIdFormated} with {next.InterlocutorName}, {(next.IsOPI ? "voice" : "video")}: " +
                (scheduled.CanBeginCall ? "both joined, begin it" : scheduled.CanLeaveCall ? "joined, the interpreter has not" : scheduled.CanJoinCall ? "join it" : "not open yet");
            // With always false, an unchanged text is not printed again.
            if (always || text != _scheduled)
                Console.WriteLine(_scheduled = text);
        }

        static void Press(IDialogModel dialog, string button)
        {
            // Hidden buttons can't be pressed; the name matches a label ignoring case and spaces,
            // or an Id exactly.
            var pressed = dialog.Buttons.FirstOrDefault(b => b.Visible && (Same(b.Label, button) || b.Id == button)) ?? throw new ArgumentException("Press one of " + Buttons(dialog));
            // Enabled adds the rating dialog's rule to the button's own flag.
            if (!Enabled(dialog, pressed))
                throw new InvalidOperationException(pressed.Label + " is not enabled" + (dialog is CallRateDialogModel ? ": rate <call quality> <interpreter>, 1-5 each." : "."));
            pressed.OnClick();
        }

        /// <summary>As the dialog's view shows the button: the rating's Rate is enabled only once both ratings are given.</summary>
        static bool Enabled(IDialogModel dialog, IDialogButtonModel button) =>
            button.Enabled && !(dialog is CallRateDialogModel rating && button.Id == CallRateDialogModel.RateButtonId && (rating.CallQuality <= 0 || rating.Rating <= 0));

        static string Buttons(IDialogModel dialog) => string.Join(" ", dialog.Buttons.Where(b => b.Visible).Select(b => $"[{b.Label}]"));

        /// <summary>
        /// Each validation message is printed once, since the container is cleared afterwards.
        /// </summary>
        static void PrintErrors()
        {
            var errors = IoCHelper.Resolve<IValidationContainer>();
            foreach (var message in errors.GetMessages())
                Console.WriteLine("!! " + message.Message);
            errors.Clear();
        }

        /// <summary>
        /// Matches an item's text or its value; when nothing matches, it throws with the texts that
        /// can be chosen.
        /// </summary>
        static T Pick<T>(IList<T> items, string name) where T : SelectionListItemModel =>
            items.FirstOrDefault(i => Same(i.Text, name) || Same(i.Value, name)) ?? throw new ArgumentException($"'{name}' is none of: " + string.Join(", ", items.Select(i => i.Text)));

        /// <summary>
        /// Removes spaces from both strings before an ordinal, case-insensitive compare, so "New
        /// York" equals "newyork"; two nulls are equal.
        /// </summary>
        static bool Same(string a, string b) => string.Equals(a?.Replace(" ", ""), b?.Replace(" ", ""), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Replaces line breaks with " / " to keep a title or message on one console line; null
        /// stays null.
        /// </summary>
        static string Flat(string text) => text?.Trim().Replace("\n", " / ");
    }
}
