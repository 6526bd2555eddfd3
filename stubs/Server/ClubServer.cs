// Stand-in for the club's back end (Constants.MelraliaUrl, paths api/mobile/...), a server that can't be had
// here: a minimal API for loopback, its state in memory, seeded from data.json; documents from docs/.
using System.Net;
using System.Text.Json;

public class ClubServer
{
    public record Club(int Tid, string Name, string TypeName, string Address, string WorkTime, string PhoneNumber, int IdTypeDoc);
    public record Service(int Id);
    public record Employ(int Id, string Url, string Title, string TypeName, string Education, string Stag, Service Service);
    public record SlotSeed(int Id, int EmployId, int ServiceId, int Day, TimeSpan Time);
    public record Slot(int Id, int EmployId, int ServiceId, DateTime DocDate);
    public record Seed(List<Club> Clubs, List<Employ> Employs, List<SlotSeed> Slots);
    public record User(int Id, string? FaceInfo, bool IsAllowPay);
    public record SessionGuidIdModel(int Id, string SessionGuid);

    public List<Club> Clubs { get; }
    public List<Employ> Employs { get; }
    public List<Slot> Slots { get; }
    public Dictionary<string, User> Users { get; } = new();
    public Dictionary<int, byte[]> Photos { get; } = new();
    public List<SessionGuidIdModel> DocReads { get; } = new();
    public Dictionary<int, string> Bookings { get; } = new();

    ClubServer(Seed seed)
    {
        Clubs = seed.Clubs;
        Employs = seed.Employs;
        // слоты лежат в файле днями месяца: сервер ставит их в текущий месяц
        var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        Slots = seed.Slots.Select(s => new Slot(s.Id, s.EmployId, s.ServiceId, month.AddDays(s.Day - 1) + s.Time)).ToList();
    }

    // отказ с причиной простым текстом
    static IResult Refuse(int status, string reason) => Results.Text(reason, "text/plain; charset=utf-8", statusCode: status);

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), JsonSerializerOptions.Web)!;
        var server = new ClubServer(seed);
        builder.Services.AddSingleton(server);
        var app = builder.Build();
        var api = app.MapGroup("/api/mobile");
        object gate = server;

        api.MapGet("/clubs", () => server.Clubs);

        api.MapGet("/map", () => Results.Content(
            "<html><body><h1>Клубы LORROMEX</h1><ul>"
            + string.Concat(server.Clubs.Select(c => $"<li>{WebUtility.HtmlEncode(c.Name)}: {WebUtility.HtmlEncode(c.Address)}</li>"))
            + "</ul></body></html>", "text/html; charset=utf-8"));

        api.MapGet("/getContentFile", (string? name) =>
        {
            var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "docs"), "*.html")
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
            return file is null ? Refuse(404, "Документ не найден") : Results.File(file, "text/html; charset=utf-8");
        });

        api.MapPost("/userDocRead", (SessionGuidIdModel read) =>
        {
            if (string.IsNullOrEmpty(read.SessionGuid) || read.Id is < 1 or > 2)
                return Refuse(400, "Неизвестный документ или сессия");
            lock (gate) server.DocReads.Add(read);
            return Results.Ok();
        });

        // новая сессия получает нового пользователя: без Face ID и без абонемента
        api.MapGet("/user", (string sessionGuid) =>
        {
            lock (gate)
            {
                if (!server.Users.TryGetValue(sessionGuid, out var user))
                    server.Users[sessionGuid] = user = new User(server.Users.Count + 1, null, false);
                return user;
            }
        });

        api.MapPost("/uploadFace", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var photo = form.Files.GetFile("photo");
            if (photo is null || photo.Length == 0)
                return Refuse(400, "Фото не получено");
            lock (gate)
            {
                if (!server.Users.TryGetValue(form["sessionGuid"].ToString(), out var user))
                    return Refuse(400, "Сессия не найдена");
                using var bytes = new MemoryStream();
                photo.CopyTo(bytes);
                server.Photos[user.Id] = bytes.ToArray();
                var faceInfo = $"{photo.FileName}, {photo.Length} байт";
                server.Users[form["sessionGuid"].ToString()] = user with { FaceInfo = faceInfo };
                return Results.Ok(new { Content = faceInfo });
            }
        }).DisableAntiforgery();

        api.MapGet("/employs", () => server.Employs);

        api.MapGet("/slots", (int employId, int serviceId) =>
        {
            lock (gate)
                return server.Slots.Where(s => s.EmployId == employId && s.ServiceId == serviceId && !server.Bookings.ContainsKey(s.Id)).ToList();
        });

        api.MapPost("/bookSlot", (SessionGuidIdModel booking) =>
        {
            lock (gate)
            {
                if (!server.Slots.Any(s => s.Id == booking.Id))
                    return Refuse(404, "Такого времени нет в расписании");
                if (!server.Bookings.TryAdd(booking.Id, booking.SessionGuid))
                    return Refuse(409, "Это время уже занято");
                return Results.Ok();
            }
        });

        return app;
    }
}
