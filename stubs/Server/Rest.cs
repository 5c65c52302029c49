// Stand-in for the app's backend: the REST plumbing (auth, JSON, errors, ?q= queries) and the account,
// profile, dictionary, settings, log, version, image, OAuth page and push-provider endpoints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TORRINOR.Server
{
    /// <summary>One REST call: the signed-in user, the JSON body or the multipart "file", and the data.</summary>
    public class Req
    {
        public HttpContext Http;
        public User User;
        public JToken Body;
        public IFormFile File;
        public byte[] FileBytes;
        public Store S;
        public Push Push;
        public CallFlow Flow;

        public int Route(string name) => int.Parse((string)Http.Request.RouteValues[name]);
    }

    public static class Rest
    {
        public const string V1 = "api/mobile/v1/", V2 = "api/mobile/v2/", Web = "api/web/";

        public static void Map(IEndpointRouteBuilder app, string verb, string path, Func<Req, IResult> handler, bool anonymous = false)
            => app.MapMethods(path, new[] { verb }, (Func<HttpContext, Task<IResult>>)(c => Run(c, handler, anonymous)));

        public static string BearerToken(HttpContext c)
        {
            var header = (string)c.Request.Headers.Authorization;
            return header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
        }

        static async Task<IResult> Run(HttpContext c, Func<Req, IResult> handler, bool anonymous)
        {
            var r = new Req
            {
                Http = c, S = c.RequestServices.GetRequiredService<Store>(), Push = c.RequestServices.GetRequiredService<Push>(),
                Flow = c.RequestServices.GetRequiredService<CallFlow>()
            };
            lock (r.S.Sync)
                r.User = r.S.UserByToken(BearerToken(c));
            if (r.User == null && !anonymous)
                return Results.StatusCode(401);
            try
            {
                if (c.Request.HasFormContentType)
                {
                    r.File = (await c.Request.ReadFormAsync()).Files["file"];
                    if (r.File != null)
                    {
                        using var ms = new MemoryStream();
                        await r.File.CopyToAsync(ms);
                        r.FileBytes = ms.ToArray();
                    }
                }
                else
                {
                    var text = await new StreamReader(c.Request.Body).ReadToEndAsync();
                    if (!string.IsNullOrWhiteSpace(text))
                        r.Body = JToken.Parse(text);
                }
            }
            catch (JsonException)
            {
                return Error(400, "Global", "The request body is not valid JSON.");
            }
            lock (r.S.Sync)
            {
                try
                {
                    return handler(r);
                }
                catch (JsonException)
                {
                    return Error(400, "Global", "The request is not valid.");
                }
                catch (Exception e)
                {
                    return Error(500, "Global", "Server error: " + e.Message);
                }
            }
        }

        public static IResult Ok(object value) => Results.Text(Json.Text(value), "application/json", System.Text.Encoding.UTF8, 200);

        public static IResult Ok() => Results.Ok();

        public static IResult Error(int status, string key, string message)
            => Results.Text(Json.Text(new Dictionary<string, string[]> { [key] = new[] { message } }), "application/json", System.Text.Encoding.UTF8, status);

        public static IResult NotFound(string what) => Error(404, "Global", what + " was not found.");

        /// <summary>The raw ?q= value (everything after "q=", so a raw '&amp;' inside it stays), URL-decoded and parsed.</summary>
        public static JObject Query(Req r)
        {
            var raw = r.Http.Request.QueryString.Value ?? "";
            var m = Regex.Match(raw, "[?&]q=");
            if (!m.Success)
                return new JObject();
            return JObject.Parse(WebUtility.UrlDecode(raw.Substring(m.Index + m.Length)));
        }

        /// <summary>Searches (SearchString in any value), sorts (SortBy or defaultSort, SortDirection 1 asc, 2 desc) and pages (1-based) the items.</summary>
        public static JObject Page(IEnumerable<JObject> items, JObject q, string defaultSort, params (string from, string to)[] sortAliases)
        {
            var search = (string)q.GetValue("SearchString", StringComparison.OrdinalIgnoreCase);
            if (!string.IsNullOrWhiteSpace(search))
                items = items.Where(i => i.Descendants().OfType<JValue>().Any(v => v.Value != null && v.ToString().Contains(search.Trim(), StringComparison.OrdinalIgnoreCase)));
            var sortBy = (string)q.GetValue("SortBy", StringComparison.OrdinalIgnoreCase);
            var direction = (int?)q.GetValue("SortDirection", StringComparison.OrdinalIgnoreCase) ?? 0;
            sortBy = sortAliases.FirstOrDefault(a => string.Equals(a.from, sortBy, StringComparison.OrdinalIgnoreCase)).to ?? sortBy ?? defaultSort;
            var list = items.ToList();
            if (sortBy != null && (direction == 1 || direction == 2))
            {
                var comparer = Comparer<JToken>.Create((x, y) => Compare(x, y));
                Func<JObject, JToken> key = i => i.GetValue(sortBy, StringComparison.OrdinalIgnoreCase);
                list = (direction == 1 ? list.OrderBy(key, comparer) : list.OrderByDescending(key, comparer)).ToList();
            }
            var size = (int?)q.GetValue("PageSize", StringComparison.OrdinalIgnoreCase) ?? 0;
            if (size <= 0)
                size = 20;
            var index = Math.Max(1, (int?)q.GetValue("PageIndex", StringComparison.OrdinalIgnoreCase) ?? 1);
            return new JObject
            {
                ["Items"] = new JArray(list.Skip((index - 1) * size).Take(size)),
                ["TotalItems"] = list.Count,
                ["TotalPages"] = (list.Count + size - 1) / size,
                ["PageIndex"] = index
            };
        }

        static int Compare(JToken x, JToken y)
        {
            if (x is not JValue a || a.Value == null)
                return y is JValue b0 && b0.Value != null ? -1 : 0;
            if (y is not JValue b || b.Value == null)
                return 1;
            try
            {
                return a.CompareTo(b);
            }
            catch (Exception)
            {
                return string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
            }
        }

        static DateTime? Date(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null)
                return null;
            var d = (DateTime)t;
            return d.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(d, DateTimeKind.Utc) : d.ToUniversalTime();
        }

        public static DateTime? DateOf(JToken body, params string[] names) => Date(Json.P(body, names));

        public static void MapAccount(WebApplication app)
        {
            Map(app, "POST", V1 + "account/signin", SignIn, true);
            Map(app, "POST", V1 + "account/signout", r =>
            {
                r.S.Tokens.Remove(BearerToken(r.Http));
                var instance = (string)Json.P(r.Body, "AppInstanceId");
                if (instance != null)
                    r.User.Devices.Remove(instance);
                return Ok();
            });
            Map(app, "POST", V1 + "account/reset-password", r =>
            {
                var email = ((string)Json.P(r.Body, "Email"))?.Trim();
                if (string.IsNullOrEmpty(email))
                    return Error(400, "Email", "Email is required.");
                if (r.S.UserByEmail(email) == null)
                    return Error(400, "Email", "There is no account with this email.");
                r.S.PasswordResets.Add(email);
                return Ok();
            }, true);
            Map(app, "GET", "api/web/account/oauth-signin", OAuthPage, true);
            Map(app, "POST", Web + "account/signin-mobile-initialize", r =>
            {
                var id = (int?)Json.P(r.Body, "UserAccountId");
                if (id != null && id != r.User.Id)
                    return Error(400, "Global", "The account does not match the signed-in user.");
                var type = (int?)Json.P(r.Body, "AccountTypeId");
                if (type != null && type != r.User.AccountTypeId)
                    return Error(400, "Global", "This account can't sign in to this application.");
                Register(r.User, r.Body);
                return Ok(r.S.InitialData(r.User));
            });
            Map(app, "GET", Web + "company-account/language-policy/{companyAccountId:int}", r =>
            {
                var companyId = r.Route("companyAccountId");
                if (r.User.Memberships.All(m => m.CompanyAccountId != companyId))
                    return NotFound("The company");
                return Ok(r.S.CompanyById(companyId).LanguagePolicies.Select(p => new
                {
                    p.Id, p.CommunicationTypeId, p.Name, p.Description, CompanyAccountId = companyId,
                    LanguageConfigs = p.LanguageIds.Select((l, i) => new { Id = p.Id * 1000 + l, Order = i + 1, Enabled = true, LanguageId = l, Language = r.S.Lang(l) })
                }));
            });
            Map(app, "GET", Web + "list-policy/company-policy/{type}", r =>
            {
                var type = (string)r.Http.Request.RouteValues["type"];
                if (!new[] { "ServiceType", "TranslationType", "AppointmentTag", "1", "2", "3" }.Contains(type, StringComparer.OrdinalIgnoreCase))
                    return Error(400, "Global", "Unknown list policy type.");
                var serviceTypes = type.Equals("ServiceType", StringComparison.OrdinalIgnoreCase) || type == "1";
                return Ok(new
                {
                    Policies = r.User.Memberships.Select(m => new
                    {
                        m.CompanyAccountId, ListPolicyItemIds = serviceTypes ? r.S.CompanyById(m.CompanyAccountId)?.ServiceTypeIds ?? new List<int>() : new List<int>()
                    })
                });
            });
            Map(app, "GET", V1 + "multi-account/accounts", r => Ok(new
            {
                Accounts = r.User.Memberships.Select(m => r.S.CompanyById(m.CompanyAccountId)).Select(c => new
                {
                    CompanyImageUrl = r.S.ImageUrl(c?.ImageKey), CompanyName = c?.Name, IsDisabled = r.User.IsLocked, r.User.Role, r.User.FullName
                })
            }));
            Map(app, "GET", V1 + "profile", r => Ok(r.S.Profile(r.User)));
            Map(app, "POST", V1 + "profile", SaveProfile);
            Map(app, "POST", V1 + "profile/device-type", r =>
            {
                var type = r.Body?.Type == JTokenType.Integer ? (int)r.Body : 0;
                if (type != 1 && type != 2)
                    return Error(400, "Global", "Unknown device type.");
                r.User.DeviceType = type;
                return Ok();
            });
            Map(app, "POST", V1 + "profile/direct-gsm", r => SetFlag(r, v => r.User.DirectGsm = v));
            Map(app, "POST", V1 + "profile/push-enabled", r => SetFlag(r, v => r.User.PushNotificationsEnabled = v));
            Map(app, "GET", V1 + "profile/interpreter-info", r => Ok(new { IsMultiAccount = r.User.Memberships.Count > 1 }));
            Map(app, "GET", V1 + "dictionary", r => Ok(r.S.Dictionaries()));
            Map(app, "GET", V1 + "routing/quick-dial", r => Ok(r.S.QuickDialSettings(r.User)));
            Map(app, "POST", V1 + "push/id", r =>
            {
                var instance = (string)Json.P(r.Body, "AppInstanceId");
                if (string.IsNullOrEmpty(instance))
                    return Error(400, "AppInstanceId", "AppInstanceId is required.");
                var device = Register(r.User, r.Body);
                device["PlayerId"] = Json.P(r.Body, "PlayerId");
                device["NotificationPlayerId"] = Json.P(r.Body, "NotificationPlayerId");
                return Ok();
            });
            Map(app, "POST", V1 + "heartbeat/online", r =>
            {
                r.User.LastHeartbeat = DateTime.UtcNow;
                return Ok();
            });
            Map(app, "POST", V1 + "info/version", Version);
            Map(app, "POST", V1 + "log", r =>
            {
                var log = (r.Body as JObject)?.DeepClone() as JObject ?? new JObject();
                log["Id"] = r.S.NextId();
                log["UserAccountId"] = r.User.Id;
                r.S.Logs.Add(log);
                return Ok(log);
            });
            Map(app, "POST", V1 + "client-log/error", r =>
            {
                var log = (r.Body as JObject)?.DeepClone() as JObject ?? new JObject();
                log["UserAccountId"] = r.User.Id;
                r.S.ClientLogs.Add(log);
                return Ok(log);
            });
            Map(app, "GET", Web + "image/store-info", r => Ok(new
            {
                FileTypeInfo = new[] { (1, "profile"), (2, "receipt") }.Select(t => new
                {
                    FileStorageFileType = t.Item1, BaseUrl = r.S.BaseUrl + "images/" + t.Item2, Extension = "png", UrlPattern = "{0}/{1}-{2}.{3}",
                    Sizes = new int?[] { 64, 128, 512 }
                })
            }), true);
            Map(app, "GET", "images/{kind}/{file}", Image, true);
            Map(app, "GET", Web + "company-account/currency-settings", r => Ok(r.S.Settings.Currency));
            Map(app, "GET", Web + "company-account/distance-setting", r => Ok(r.S.Settings.Distance));
            Map(app, "POST", "api/v1/players", Player, true);
        }

        static IResult SignIn(Req r)
        {
            var email = ((string)Json.P(r.Body, "Email"))?.Trim();
            var password = (string)Json.P(r.Body, "Password");
            if (string.IsNullOrEmpty(email))
                return Error(400, "Email", "Email is required.");
            if (string.IsNullOrEmpty(password))
                return Error(400, "Password", "Password is required.");
            var u = r.S.UserByEmail(email);
            if (u == null || u.Password != password)
                return Error(400, "Global", "The email or password is incorrect.");
            if (u.IsLocked)
                return Error(400, "Global", "Your account has been locked. Please email your administrator for more information.");
            var type = (int?)Json.P(r.Body, "AccountTypeId");
            if (type != null && type != u.AccountTypeId)
                return Error(400, "Global", "This account can't sign in to this application.");
            Register(u, r.Body);
            var data = r.S.InitialData(u);
            data["Token"] = r.S.IssueToken(u);
            data["Role"] = ((Role)u.Role).ToString();
            return Ok(data);
        }

        enum Role { CorporateClientAdmin = 1, CorporateClient, IndependentClient, CorporateInterpreterAdmin, CorporateInterpreter, IndependentInterpreter, CorporateClientRootAdmin, CorporateInterpreterRootAdmin, Administrator }

        /// <summary>Keeps the device of AppInstanceId (with its DeviceInfo) on the user.</summary>
        static JObject Register(User u, JToken body)
        {
            var instance = (string)Json.P(body, "AppInstanceId") ?? "";
            if (!u.Devices.TryGetValue(instance, out var device))
                u.Devices[instance] = device = new JObject { ["AppInstanceId"] = instance };
            if (Json.P(body, "DeviceInfo") is JObject info)
                device["DeviceInfo"] = info;
            return device;
        }

        /// <summary>Stand-in for the provider's sign-in page: signs in the configured OAuth user and returns to the app.</summary>
        static IResult OAuthPage(Req r)
        {
            var provider = ((string)r.Http.Request.Query["provider"])?.ToLowerInvariant();
            if (provider != "google" && provider != "microsoft")
                return Error(400, "Global", "Unknown provider.");
            // Unlike a real Google or Microsoft sign-in, this stub shows no page and asks for no
            // credentials; the account is the one named in the ?user= query, or Settings.OAuthUser
            // when that is absent, and it must list this provider among its OAuthProviders.
            var email = (string)r.Http.Request.Query["user"] ?? r.S.Settings.OAuthUser;
            var u = r.S.Users.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase) && x.OAuthProviders.Contains(provider));
            if (u == null)
                return Results.Redirect("norlaro://?error=unknown");
            if (u.IsLocked)
                return Results.Redirect("norlaro://?error=locked");
            return Results.Redirect($"norlaro://?token={r.S.IssueToken(u)}&userAccountId={u.Id}");
        }

        static IResult SaveProfile(Req r)
        {
            var u = r.User;
            var first = ((string)Json.P(r.Body, "FirstName"))?.Trim();
            var last = ((string)Json.P(r.Body, "LastName"))?.Trim();
            if (string.IsNullOrEmpty(first))
                return Error(400, "FirstName", "First name is required.");
            if (string.IsNullOrEmpty(last))
                return Error(400, "LastName", "Last name is required.");
            var image = (string)Json.P(r.Body, "Image");
            if (!string.IsNullOrEmpty(image))
            {
                byte[] bytes;
                try
                {
                    bytes = Convert.FromBase64String(image);
                }
                catch (FormatException)
                {
                    return Error(400, "Image", "The picture could not be read.");
                }
                u.ImageKey = $"user-{u.Id}-{r.S.NextId()}";
                r.S.Images[u.ImageKey] = bytes;
            }
            u.FirstName = first;
            u.LastName = last;
            u.PhoneMobile = (string)Json.P(r.Body, "PhoneMobile") ?? u.PhoneMobile;
            if (Json.P(r.Body, "ClientProfile") is JObject client && u.AccountTypeId == 1)
            {
                u.NativeLanguageId = (int?)Json.P(Json.P(client, "NativeLanguage"), "Id") ?? u.NativeLanguageId;
                u.DefaultServiceTypeId = (int?)Json.P(Json.P(client, "DefaultServiceType"), "Id") ?? u.DefaultServiceTypeId;
                u.Title = (string)Json.P(client, "Title") ?? u.Title;
            }
            if (Json.P(r.Body, "InterpreterProfile") is JObject interpreter && u.AccountTypeId == 2)
            {
                u.DeviceType = (int?)Json.P(interpreter, "DeviceType") ?? u.DeviceType;
                u.PushNotificationsEnabled = (bool?)Json.P(interpreter, "PushNotificationsEnabled") ?? u.PushNotificationsEnabled;
                u.ConnectionId = (string)Json.P(interpreter, "ConnectionId") ?? u.ConnectionId;
            }
            return Ok(r.S.Profile(u));
        }

        static IResult SetFlag(Req r, Action<bool> set)
        {
            if (r.Body?.Type != JTokenType.Boolean)
                return Error(400, "Global", "A true or false value is expected.");
            set((bool)r.Body);
            return Ok();
        }

        static readonly Regex VersionPattern = new Regex(@"^\s*(\d+)\.(\d+)\.(\d+)\s*(?:\((\d+)\))?\s*$");

        static long? ParseVersion(string v)
        {
            var m = VersionPattern.Match(v ?? "");
            if (!m.Success)
                return null;
            long part(int i) => m.Groups[i].Success ? long.Parse(m.Groups[i].Value) : 0;
            return ((part(1) * 1000 + part(2)) * 1000 + part(3)) * 1000000 + part(4);
        }

        /// <summary>Compares the app's "x.y.z(build)" with the latest and the oldest compatible version of its app type.</summary>
        static IResult Version(Req r)
        {
            var requested = (string)Json.P(r.Body, "Version");
            var current = ParseVersion(requested);
            if (current == null)
                return Error(400, "Version", "The version is not valid.");
            var appType = (int?)Json.P(r.Body, "AppType") ?? 0;
            var v = r.S.Settings.Versions.FirstOrDefault(x => x.AppType == appType) ?? r.S.Settings.Versions.FirstOrDefault();
            if (v == null)
                return Error(404, "Global", "No versions are known for this application.");
            var compatibility = current < ParseVersion(v.CompatibleVersion) ? 3 : current < ParseVersion(v.LatestVersion) ? 2 : 1;
            return Ok(new { Compatibility = compatibility, v.LatestVersion, v.CompatibleVersion, RequestedVersion = requested });
        }

        /// <summary>Images at {BaseUrl}/{key}-{size}.{ext}: uploaded profile pictures, receipts, or a placeholder.</summary>
        static IResult Image(Req r)
        {
            var kind = (string)r.Http.Request.RouteValues["kind"];
            var key = Path.GetFileNameWithoutExtension((string)r.Http.Request.RouteValues["file"]);
            var dash = key.LastIndexOf('-');
            if (dash > 0 && int.TryParse(key.Substring(dash + 1), out _))
                key = key.Substring(0, dash);
            if (kind == "receipt")
            {
                var e = r.S.Expenses.FirstOrDefault(x => x.ReceiptImageKey == key && x.Receipt != null);
                return e == null ? NotFound("The receipt") : Results.File(e.Receipt, ContentType(e.ReceiptName));
            }
            if (kind != "profile")
                return NotFound("The image");
            return Results.File(r.S.Images.TryGetValue(key, out var bytes) ? bytes : Store.PlaceholderPng, "image/png");
        }

        public static string ContentType(string name) => Path.GetExtension(name ?? "").ToLowerInvariant() switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".pdf" => "application/pdf",
            _ => "application/octet-stream"
        };

        /// <summary>Stand-in for the push provider's device registration (POST api/v1/players).</summary>
        static IResult Player(Req r)
        {
            var appId = (string)Json.P(r.Body, "AppId", "app_id");
            var identifier = (string)Json.P(r.Body, "Identifier", "identifier");
            if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(identifier))
                return Error(400, "Global", "app_id and identifier are required.");
            var player = r.S.Players.FirstOrDefault(p => (string)p["AppId"] == appId && (string)p["Identifier"] == identifier);
            if (player == null)
                r.S.Players.Add(player = new JObject { ["Id"] = Guid.NewGuid().ToString(), ["AppId"] = appId, ["Identifier"] = identifier });
            player["DeviceType"] = Json.P(r.Body, "DeviceType", "device_type");
            player["ExternalUserId"] = Json.P(r.Body, "ExternalUserId", "external_user_id");
            return Ok(new { success = true, id = (string)player["Id"] });
        }
    }
}
