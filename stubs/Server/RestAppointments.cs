// Stand-in for the app's backend: appointments (lists, details, actions, cancel, confirm times, signatures),
// notes, expenses with receipts and today's scheduled calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using static TORRINOR.Server.Rest;

namespace TORRINOR.Server
{
    /// <summary>
    /// Registers HTTP routes through Rest.Map for appointment lists, details, actions,
    /// cancellation, time confirmation and signatures, plus notes, expenses with receipts and
    /// today's scheduled calls, all reading and changing the collections on r.S. Most handlers
    /// first call Find or FindExpense, which return a 404 result unless the requesting user sees
    /// the appointment. Only after that do they validate the body and update state ids, slot
    /// statuses and history entries. Joining, leaving and acting on scheduled calls, as well as new
    /// notes, are pushed to every party of the appointment through r.Push. List endpoints pass
    /// their projections through Page together with the query for paging and sorting.
    /// </summary>
    public static class RestAppointments
    {
        public static void Map(WebApplication app)
        {
            Rest.Map(app, "GET", V1 + "appointment", r => Ok(new
            {
                Appointments = r.S.Appointments.Where(a => a.StateId >= 2 && a.StateId <= 6 && (r.S.IsAssigned(a, r.User) || r.S.Slot(a, r.User.Id)?.StatusId == 1))
                    .OrderBy(a => a.StartTime).Select(a => r.S.Brief(a, r.User))
            }));
            Rest.Map(app, "GET", V2 + "appointment/{id:int}", r => Find(r, r.Route("id"), out var a) ?? Ok(r.S.Info(a, r.User)));
            Rest.Map(app, "GET", V2 + "appointment/action-required", r => Ok(Page(
                r.S.Appointments.Where(a => r.S.IsAssigned(a, r.User) && r.S.NeedsAction(a)).Select(a => r.S.Brief(a, r.User)), Query(r), "StartTime")));
            Rest.Map(app, "GET", V2 + "appointment/completed", r => Ok(Page(
                r.S.Appointments.Where(a => a.StateId >= 7 && r.S.IsAssigned(a, r.User) && !r.S.NeedsAction(a)).Select(a => r.S.Brief(a, r.User)), Query(r), "StartTime")));
            Rest.Map(app, "POST", V1 + "appointment/action", Action);
            Rest.Map(app, "POST", V1 + "appointment/cancel", r => Cancel(r, false));
            Rest.Map(app, "POST", V1 + "appointment/cancel-scheduled-participation", r => Cancel(r, true));
            Rest.Map(app, "POST", V1 + "appointment/confirm-times", ConfirmTimes);
            Rest.Map(app, "POST", V1 + "appointment/signature/{id:int}/{userAccountId:int?}", UploadSignature);
            Rest.Map(app, "GET", V1 + "appointment/signature/{id:int}", r =>
            {
                var s = r.S.Appointments.Where(a => r.S.Sees(a, r.User)).SelectMany(a => a.Signatures).FirstOrDefault(x => x.Id == r.Route("id"));
                return s == null ? NotFound("The signature") : Results.File(s.Data, "image/png");
            });

            Rest.Map(app, "GET", V1 + "appointment/note", AllNotes);
            Rest.Map(app, "GET", V1 + "appointment/note/new-count", r => Ok(new
            {
                TotalNewNotes = r.S.Notes.Count(n => r.S.IsNew(n, r.User) && r.S.AppointmentById(n.AppointmentId) is Appointment a && r.S.Sees(a, r.User))
            }));
            Rest.Map(app, "GET", V1 + "appointment/{id:int}/note", AppointmentNotes);
            Rest.Map(app, "POST", V1 + "appointment/note", SendNote);

            Rest.Map(app, "GET", V2 + "appointment/expense", AppointmentsWithExpenses);
            Rest.Map(app, "GET", Web + "appointment/expenses/{id:int}", r => Find(r, r.Route("id"), out var a) ?? Ok(new
            {
                a.AccountUniqueId, CanEditExpenses = r.S.CanEditExpenses(a, r.User), r.S.Settings.DistanceRuleConfigured, a.InterpreterDistance,
                Expenses = r.S.Expenses.Where(e => e.AppointmentId == a.Id).OrderBy(e => e.CreatedDate).Select(e => ExpenseBrief(r.S, e))
            }));
            Rest.Map(app, "GET", Web + "appointment/expense/{id:int}", r => FindExpense(r, out var e) ?? Ok(ExpenseDetails(r.S, e)));
            Rest.Map(app, "DELETE", Web + "appointment/expense/{id:int}", r => FindExpense(r, out var e, true) ?? Removed(r, e));
            Rest.Map(app, "POST", Web + "appointment/expense", SaveExpense);
            Rest.Map(app, "GET", Web + "appointment/expense-receipt/{id:int}", r => FindExpense(r, out var e) ??
                (e.Receipt == null ? NotFound("The receipt") : Results.File(e.Receipt, ContentType(e.ReceiptName), e.ReceiptName)));
            Rest.Map(app, "POST", Web + "appointment/expense-receipt/{id:int}", r =>
            {
                if (FindExpense(r, out var e, true) is IResult error)
                    return error;
                if (r.FileBytes == null || r.FileBytes.Length == 0)
                    return Error(400, "file", "A file is required.");
                e.Receipt = r.FileBytes;
                e.ReceiptName = Path.GetFileName(r.File.FileName?.Replace('\\', '/') ?? "receipt");
                e.ReceiptImageKey = $"receipt-{e.Id}-{r.S.NextId()}";
                e.HasReceipt = true;
                return Ok();
            });
            Rest.Map(app, "DELETE", Web + "appointment/expense-receipt/{id:int}", r =>
            {
                if (FindExpense(r, out var e, true) is IResult error)
                    return error;
                e.Receipt = null;
                e.ReceiptName = e.ReceiptImageKey = null;
                e.HasReceipt = false;
                return Ok();
            });

            Rest.Map(app, "GET", V1 + "scheduled-call/all-data", TodayScheduledCalls);
            Rest.Map(app, "GET", V1 + "scheduled-call/quantity", r => Ok(new { Quantity = Today(r).Count(a => a.StateId < 7) }));
            Rest.Map(app, "GET", V1 + "scheduled-call/join/{id:int}", Join);
            Rest.Map(app, "GET", V1 + "scheduled-call/leave", r =>
            {
                foreach (var a in r.S.Appointments.Where(a => a.IsScheduledCall && r.S.Sees(a, r.User)))
                {
                    var joined = a.RequestorUserId == r.User.Id ? a.RequestorJoined : r.S.Slot(a, r.User.Id)?.IsJoined == true;
                    if (!joined)
                        continue;
                    if (a.RequestorUserId == r.User.Id)
                        a.RequestorJoined = false;
                    else
                        r.S.Slot(a, r.User.Id).IsJoined = false;
                    foreach (var id in r.S.Parties(a, null))
                        r.Push.Account(id, "updateData", 4);
                }
                return Ok();
            });
        }

        /// <summary>Null when the user sees the appointment, else the 404 to return.</summary>
        static IResult Find(Req r, int id, out Appointment a)
        {
            a = r.S.AppointmentById(id);
            if (a != null && r.S.Sees(a, r.User))
                return null;
            a = null;
            return NotFound("The appointment");
        }

        static IResult Action(Req r)
        {
            if (Find(r, (int?)Json.P(r.Body, "AppointmentId") ?? 0, out var a) is IResult error)
                return error;
            var action = (int?)Json.P(r.Body, "Action", "ActionId", "Trigger") ?? 0;
            if (!r.S.ActionIds(a, r.User).Contains(action))
                return Error(400, "Global", "This action is not available for the appointment.");
            var slot = r.S.Slot(a, r.User.Id);
            switch (action)
            {
                case 3:
                    slot.StatusId = 4;
                    a.StateId = 4;
                    r.S.AddHistory(a, 3, r.User);
                    break;
                case 10:
                    slot.StatusId = 8;
                    r.S.AddHistory(a, 17, r.User);
                    break;
                case 8:
                    slot.StatusId = 7;
                    a.StateId = 3;
                    r.S.AddHistory(a, 16, r.User);
                    break;
                case 18:
                    slot.StatusId = 7;
                    a.StateId = 3;
                    r.S.AddHistory(a, 28, r.User);
                    break;
                case 25:
                    a.StateId = 7;
                    slot.IsJoined = false;
                    r.S.AddHistory(a, 14, r.User);
                    break;
                case 7:
                    a.StateId = 8;
                    r.S.AddHistory(a, 10, r.User);
                    break;
            }
            if (a.IsScheduledCall)
                foreach (var id in r.S.Parties(a, null))
                    r.Push.Account(id, "updateData", 3);
            return Ok();
        }

        static readonly string[] Reasons = { "", "emergency", "not necessary now", "did not show", "appointment made in error", "other", "time passed" };

        static IResult Cancel(Req r, bool participationOnly)
        {
            if (Find(r, (int?)Json.P(r.Body, "AppointmentId") ?? 0, out var a) is IResult error)
                return error;
            var reason = (int?)Json.P(r.Body, "Reason", "CancelReason", "ReasonId", "CancelReasonId", "AppointmentCancelReason") ?? 0;
            var other = ((string)Json.P(r.Body, "OtherReason", "Other", "ReasonText", "Comment", "Description"))?.Trim();
            if (reason < 1 || reason > 6)
                return Error(400, "Reason", "Please choose a reason.");
            if (reason == 5 && string.IsNullOrEmpty(other))
                return Error(400, "OtherReason", "Please enter the reason.");
            var comment = reason == 5 ? other : Reasons[reason];
            var slot = r.S.Slot(a, r.User.Id);
            if (participationOnly)
            {
                if (slot == null || (slot.StatusId != 5 && slot.StatusId != 6) || a.StateId != 5)
                    return Error(400, "Global", "The participation can't be cancelled.");
                slot.StatusId = 7;
                a.StateId = 3;
                r.S.AddHistory(a, 28, r.User, comment);
            }
            else
            {
                if (a.StateId < 2 || a.StateId > 6 || !r.S.IsAssigned(a, r.User))
                    return Error(400, "Global", "The appointment can't be cancelled.");
                a.StateId = 8;
                r.S.AddHistory(a, 10, r.User, comment);
            }
            return Ok();
        }

        static IResult ConfirmTimes(Req r)
        {
            if (Find(r, (int?)Json.P(r.Body, "AppointmentId") ?? 0, out var a) is IResult error)
                return error;
            var start = DateOf(r.Body, "StartTime", "Start", "StartDate");
            var end = DateOf(r.Body, "EndTime", "End", "EndDate");
            if (start == null)
                return Error(400, "StartTime", "The start time is required.");
            if (end == null)
                return Error(400, "EndTime", "The end time is required.");
            if (end <= start)
                return Error(400, "EndTime", "The end time must be after the start time.");
            if ((a.StateId != 6 && a.StateId != 7) || !r.S.IsAssigned(a, r.User))
                return Error(400, "Global", "The times of this appointment can't be confirmed.");
            a.StartTime = start.Value;
            a.EndTime = end.Value;
            a.StartTimeConfirmedDate = a.EndTimeConfirmedDate = DateTime.UtcNow;
            r.S.AddHistory(a, 29, r.User);
            r.S.AddHistory(a, 30, r.User);
            return Ok();
        }

        static IResult UploadSignature(Req r)
        {
            if (Find(r, r.Route("id"), out var a) is IResult error)
                return error;
            if (r.FileBytes == null || r.FileBytes.Length == 0)
                return Error(400, "file", "The signature is required.");
            var userId = r.Http.Request.RouteValues["userAccountId"] is string s && s.Length > 0 ? int.Parse(s) : (int?)null;
            var required = a.SignaturesRequired.FirstOrDefault(x => x.UserAccountId == userId);
            var name = Path.GetFileNameWithoutExtension(r.File.FileName ?? "");
            a.Signatures.RemoveAll(x => x.UserAccountId == userId && userId != null);
            a.Signatures.Add(new Signature
            {
                Id = r.S.NextId(), UserAccountId = userId, Name = required?.FullName ?? name, DateCreated = DateTime.UtcNow,
                Data = r.FileBytes
            });
            r.S.AddHistory(a, 62, r.User);
            return Ok();
        }

        static IResult AllNotes(Req r)
        {
            var blocks = r.S.Appointments.Where(a => r.S.Sees(a, r.User))
                .Select(a => (a, notes: r.S.Notes.Where(n => n.AppointmentId == a.Id).OrderByDescending(n => n.CreatedDate).ToList()))
                .Where(x => x.notes.Count > 0).OrderByDescending(x => x.notes[0].CreatedDate)
                .Select(x => r.S.ToJson(new
                {
                    AppointmentId = x.a.Id, x.a.AccountUniqueId, AppointmentDate = x.a.StartTime, InterpreterCompanyName = r.S.DefaultCompany(r.User)?.Name,
                    AppointmentStateId = x.a.StateId, LastNotes = x.notes.Take(3).Select(n => r.S.NoteJson(n, r.User))
                }));
            var page = Page(blocks, Query(r), null, ("Date", "AppointmentDate"));
            page["TotalNewNotes"] = r.S.Notes.Count(n => r.S.IsNew(n, r.User) && r.S.Sees(r.S.AppointmentById(n.AppointmentId), r.User));
            return Ok(page);
        }

        static IResult AppointmentNotes(Req r)
        {
            if (Find(r, r.Route("id"), out var a) is IResult error)
                return error;
            var notes = r.S.Notes.Where(n => n.AppointmentId == a.Id).OrderBy(n => n.CreatedDate).ToList();
            var page = Page(notes.Select(n => r.S.NoteJson(n, r.User)), Query(r), "CreatedDate", ("DateCreated", "CreatedDate"));
            page["AppointmentId"] = a.Id;
            page["AccountUniqueId"] = a.AccountUniqueId;
            foreach (var n in notes)
                n.ReadBy.Add(r.User.Id);
            return Ok(page);
        }

        static IResult SendNote(Req r)
        {
            if (Find(r, (int?)Json.P(r.Body, "AppointmentId") ?? 0, out var a) is IResult error)
                return error;
            var text = ((string)Json.P(r.Body, "Note"))?.Trim();
            if (string.IsNullOrEmpty(text))
                return Error(400, "Note", "The note is empty.");
            AddNote(r.S, r.Push, a, r.User, null, text);
            return Ok();
        }

        /// <summary>Stores a note and tells the appointment's users, the author's apps too (updatesHub newNoteCreated).</summary>
        public static Note AddNote(Store s, Push push, Appointment a, User author, string authorName, string text)
        {
            var n = new Note { Id = s.NextId(), AppointmentId = a.Id, UserAccountId = author?.Id, AuthorName = authorName, Text = text, CreatedDate = DateTime.UtcNow };
            s.Notes.Add(n);
            s.AddHistory(a, 25, author);
            foreach (var id in s.Parties(a, null))
                push.Account(id, "newNoteCreated", s.NoteJson(n, s.UserById(id)));
            return n;
        }

        static IResult AppointmentsWithExpenses(Req r)
        {
            var q = Query(r);
            var filter = (int?)q.GetValue("Expenses", StringComparison.OrdinalIgnoreCase) ?? 0;
            if (filter == 0)
                filter = 3;
            var items = r.S.Appointments.Where(a => a.StateId >= 5 && a.StateId <= 7 && r.S.IsAssigned(a, r.User)).Select(a =>
            {
                var expenses = r.S.Expenses.Where(e => e.AppointmentId == a.Id).ToList();
                var c = r.S.CompanyById(a.CompanyId);
                return (count: expenses.Count, json: r.S.ToJson(new
                {
                    AppointmentId = a.Id, a.AccountUniqueId, a.StartTime, Duration = a.EndTime - a.StartTime, CompanyName = c?.Name,
                    TotalAmount = expenses.Sum(e => e.Amount), ExpensesCount = expenses.Count, CompanyImageKey = c?.ImageKey
                }));
            }).Where(x => ((x.count > 0 ? 1 : 2) & filter) != 0).Select(x => x.json);
            return Ok(Page(items, q, "StartTime"));
        }

        static object ExpenseBrief(Store s, Expense e)
        {
            var by = s.UserById(e.CreatedByUserAccountId);
            return new
            {
                e.Id, e.CreatedDate, e.CategoryId, e.Amount, e.Distance, e.Vendor, e.Note, CreatedByUserAccountId = (int?)e.CreatedByUserAccountId,
                CreatedByUserAccountFullName = by?.FullName, CreatedByUserAccountImageKey = by?.ImageKey, ReceiptImageKey = e.Receipt != null ? e.ReceiptImageKey : null
            };
        }

        static object ExpenseDetails(Store s, Expense e)
        {
            var by = s.UserById(e.CreatedByUserAccountId);
            var category = s.ExpenseCategories.FirstOrDefault(c => c.Id == e.CategoryId);
            return new
            {
                e.Id, e.AppointmentId, e.AutoCalculated, e.CreatedByUserAccountId, CreatedByUserAccountFullName = by?.FullName,
                CreatedByUserAccountImageKey = by?.ImageKey, ReceiptImageKey = e.Receipt != null ? e.ReceiptImageKey : null, e.RoundTrip, e.Vendor,
                Category = category, DistanceRuleTypeId = category?.DistanceCalculated == true ? 1 : (int?)null, e.Amount, e.Distance, e.Note,
                e.HasReceipt, e.Description, e.IsNotBillable, s.Settings.DistanceRuleConfigured
            };
        }

        static IResult FindExpense(Req r, out Expense e, bool edit = false)
        {
            e = r.S.Expenses.FirstOrDefault(x => x.Id == r.Route("id"));
            var a = e == null ? null : r.S.AppointmentById(e.AppointmentId);
            if (a == null || !r.S.Sees(a, r.User))
            {
                e = null;
                return NotFound("The expense");
            }
            if (edit && !r.S.CanEditExpenses(a, r.User))
                return Error(400, "Global", "The expenses of this appointment can't be changed.");
            return null;
        }

        static IResult Removed(Req r, Expense e)
        {
            r.S.Expenses.Remove(e);
            r.S.AddHistory(r.S.AppointmentById(e.AppointmentId), 33, r.User);
            return Ok();
        }

        static IResult SaveExpense(Req r)
        {
            if (Find(r, (int?)Json.P(r.Body, "AppointmentId") ?? 0, out var a) is IResult error)
                return error;
            if (!r.S.CanEditExpenses(a, r.User))
                return Error(400, "Global", "The expenses of this appointment can't be changed.");
            var category = r.S.ExpenseCategories.FirstOrDefault(c => c.Id == ((int?)Json.P(r.Body, "CategoryId") ?? 0) && c.Enabled);
            if (category == null)
                return Error(400, "CategoryId", "Please choose a category.");
            var amount = (decimal?)Json.P(r.Body, "Amount") ?? 0;
            var distance = (decimal?)Json.P(r.Body, "Distance");
            if (amount < 0 || distance < 0)
                return Error(400, amount < 0 ? "Amount" : "Distance", "The value can't be negative.");
            if (category.DistanceCalculated && distance > 0)
                amount = Math.Round(distance.Value * r.S.Settings.DistanceRate, 2);
            else if (amount == 0)
                return Error(400, "Amount", "The amount is required.");
            var id = (int?)Json.P(r.Body, "Id");
            Expense e;
            if (id != null)
            {
                e = r.S.Expenses.FirstOrDefault(x => x.Id == id && x.AppointmentId == a.Id);
                if (e == null)
                    return NotFound("The expense");
                r.S.AddHistory(a, 32, r.User);
            }
            else
            {
                r.S.Expenses.Add(e = new Expense { Id = r.S.NextId(), AppointmentId = a.Id, CreatedByUserAccountId = r.User.Id, CreatedDate = DateTime.UtcNow });
                r.S.AddHistory(a, 31, r.User);
            }
            e.CategoryId = category.Id;
            e.Amount = amount;
            e.Distance = category.DistanceCalculated ? distance : null;
            e.Vendor = (string)Json.P(r.Body, "Vendor");
            e.Note = (string)Json.P(r.Body, "Note");
            e.Description = (string)Json.P(r.Body, "Description");
            e.IsNotBillable = (bool?)Json.P(r.Body, "IsNotBillable") ?? false;
            e.HasReceipt = (bool?)Json.P(r.Body, "HasReceipt") ?? e.HasReceipt;
            if (!e.HasReceipt)
                e.Receipt = null;
            return Ok(ExpenseDetails(r.S, e));
        }

        /// <summary>The user's scheduled calls of today (server local date) and those in progress.</summary>
        static List<Appointment> Today(Req r) => r.S.Appointments
            .Where(a => a.IsScheduledCall && r.S.IsAssigned(a, r.User) && a.StateId >= 5 && a.StateId <= 7 &&
                        (a.StartTime.ToLocalTime().Date == DateTime.Now.Date || a.StateId == 6))
            .OrderBy(a => a.StartTime).ToList();

        static bool CanJoin(Appointment a) => a.StateId < 7 && DateTime.UtcNow >= a.StartTime.AddMinutes(-15) && DateTime.UtcNow <= a.EndTime;

        static IResult TodayScheduledCalls(Req r)
        {
            var today = Today(r);
            var next = today.FirstOrDefault(a => a.StateId < 7 && a.EndTime > DateTime.UtcNow);
            object info = null;
            if (next != null)
            {
                var asClient = next.RequestorUserId == r.User.Id;
                var other = asClient ? r.S.UserById(next.Interpreters.FirstOrDefault(i => i.StatusId == 5 || i.StatusId == 6)?.UserAccountId) : r.S.UserById(next.RequestorUserId);
                var c = r.S.CompanyById(next.CompanyId);
                info = new
                {
                    AppointmentId = next.Id, next.AccountUniqueId, CompanyName = c?.Name, Date = next.StartTime, ServiceType = r.S.Svc(next.ServiceTypeId),
                    LangTo = r.S.Lang(next.LanguageToId), LangFrom = r.S.Lang(next.LanguageFromId), Duration = next.EndTime - next.StartTime,
                    IsOPI = next.CommunicationTypeId == 3, IsJoined = asClient ? next.RequestorJoined : r.S.Slot(next, r.User.Id).IsJoined, CanJoin = CanJoin(next),
                    IsFirstTimeHostJoined = next.RequestorJoined, IsCallPerformed = r.S.Calls.Any(c => c.AppointmentId == next.Id && c.TimeConnected != null), ClientCompanyId = next.CompanyId,
                    Interlocutor = new
                    {
                        InterlocutorId = other?.Id ?? 0, IsJoined = asClient ? next.Interpreters.Any(i => i.IsJoined) : next.RequestorJoined,
                        RequiredName = other?.FullName ?? next.Requestor, other?.ImageKey
                    }
                };
            }
            return Ok(new
            {
                NextScheduledCallInfo = info,
                ScheduledCallAppointments = new { Appointments = today.Select(a => new { AppointmentId = a.Id, a.Subject, StateId = a.StateId, Start = a.StartTime, End = a.EndTime }) }
            });
        }

        static IResult Join(Req r)
        {
            if (Find(r, r.Route("id"), out var a) is IResult error)
                return error;
            if (!a.IsScheduledCall || !r.S.IsAssigned(a, r.User))
                return Error(400, "Global", "This appointment is not a scheduled call of yours.");
            if (!CanJoin(a))
                return Error(400, "Global", "The scheduled call can't be joined now.");
            if (a.RequestorUserId == r.User.Id)
                a.RequestorJoined = true;
            else
                r.S.Slot(a, r.User.Id).IsJoined = true;
            if (a.StateId == 5)
            {
                a.StateId = 6;
                r.S.AddHistory(a, 13, r.User);
            }
            foreach (var id in r.S.Parties(a, null))
                r.Push.Account(id, "updateData", 4);
            return Ok();
        }
    }
}
