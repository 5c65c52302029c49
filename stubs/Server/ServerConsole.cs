// Stand-in for the app's backend: its office side. Typed lines on the server's console start the backend's own events
// (a sign-out, a profile change, a force stop, a language policy change, a data update, a dispatcher's note, a guest's
// request to join a call) through the BackendServer methods the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TORRINOR.Server
{
    /// <summary>Reads commands a line at a time until the input ends and prints what each did or why it was refused.</summary>
    public static class ServerConsole
    {
        /// <summary>The profile fields the interpreter's Settings screen shows.</summary>
        static readonly Dictionary<string, Action<User, string>> Fields = new Dictionary<string, Action<User, string>>
        {
            ["first"] = (u, v) => u.FirstName = v,
            ["last"] = (u, v) => u.LastName = v,
            ["email"] = (u, v) => u.Email = v,
            ["phone"] = (u, v) => u.PhoneMobile = v
        };

        /// <summary>Each command's words (the last takes the rest of the line), usage and action.</summary>
        static readonly Dictionary<string, (int Words, string Usage, Func<BackendServer, string[], Task<string>> Run)> Commands =
            new Dictionary<string, (int, string, Func<BackendServer, string[], Task<string>>)>
            {
                ["signout"] = (2, "<email>", (s, w) => Sent(s.SendSignOut(UserId(s, w[1])), "signOut", w[1])),
                ["profile"] = (4, "<email> first|last|email|phone <value>", async (s, w) =>
                {
                    var set = Fields.GetValueOrDefault(w[2]) ?? throw new ArgumentException($"No such profile field: {w[2]} (first, last, email, phone).");
                    await s.UpdateProfile(UserId(s, w[1]), u => set(u, w[3]));
                    return $"Set {w[1]}'s {w[2]} to \"{w[3]}\" and sent updateProfile.";
                }),
                ["forcestop"] = (2, "<email>", (s, w) => Sent(s.SendForceStop(UserId(s, w[1])), "forceStop", w[1])),
                ["policy"] = (3, "<email> <policyId>", (s, w) => Sent(s.SendPolicyChange(UserId(s, w[1]), int.Parse(w[2])), $"policyChanged (policy {w[2]})", w[1])),
                ["updatedata"] = (3, "<email> <ClientDataType 1-6>", (s, w) => Sent(s.UpdateData(UserId(s, w[1]), int.Parse(w[2])), $"updateData({w[2]})", w[1])),
                ["note"] = (3, "<appointmentId> <text>", async (s, w) => $"Added note {await s.NewNote(int.Parse(w[1]), w[2])} to appointment {w[1]} as Dispatcher."),
                ["join"] = (3, "<callId> <guest name>", async (s, w) => $"{w[2]} asks to join call {w[1]} (participant {await s.RequestThirdPartyJoin(int.Parse(w[1]), w[2])}).")
            };

        public static string Help => string.Join(" | ", Commands.Select(c => c.Key + " " + c.Value.Usage));

        public static async Task Run(BackendServer server, TextReader input)
        {
            for (var line = input.ReadLine(); line != null; line = input.ReadLine())
            {
                line = line.Trim();
                var name = line.Split(' ')[0];
                if (name.Length == 0)
                    continue;
                if (!Commands.TryGetValue(name, out var command))
                {
                    Console.WriteLine(Help);
                    continue;
                }
                try
                {
                    var words = line.Split(' ', command.Words, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length < command.Words)
                        throw new ArgumentException($"Usage: {name} {command.Usage}");
                    Console.WriteLine(await command.Run(server, words));
                }
                catch (Exception e)
                {
                    Console.WriteLine("Refused: " + e.Message);
                }
            }
        }

        static async Task<string> Sent(Task send, string message, string email)
        {
            await send;
            return $"Sent {message} to {email}.";
        }

        static int UserId(BackendServer server, string email)
        {
            lock (server.Data.Sync)
                return server.Data.UserByEmail(email)?.Id
                    ?? throw new ArgumentException("No such user: " + email);
        }
    }
}
