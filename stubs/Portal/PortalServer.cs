// Stand-in for the institute's sample portal: the REST calls the app's RestService makes, served
// under the path of Konstanten.RestUrl. Users and master data come from portal-daten.json beside
// it; what it receives (samples, images, releases) it writes to the folder given by --empfang.
using System.Diagnostics;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Portal;

public class PortalServer
{
    public const string Basis = "/probenportal/api/probenerfassung-app/v1";

    readonly JsonObject daten;
    readonly string empfang;
    readonly Dictionary<string, JsonObject> tokens = new();
    readonly Dictionary<string, List<int>> reservierungen = new();
    readonly Dictionary<int, (string AppGuid, bool Freigegeben)> erhalten = new();
    int zaehler;

    PortalServer(string datenDatei, string empfang)
    {
        daten = JsonNode.Parse(File.ReadAllText(datenDatei))!.AsObject();
        zaehler = (int)daten["ErsteProbenNummer"]!;
        this.empfang = Directory.CreateDirectory(empfang).FullName;
    }

    public static WebApplication Erstelle(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var datenDatei = builder.Configuration["daten"] ?? Path.Combine(AppContext.BaseDirectory, "portal-daten.json");
        var portal = new PortalServer(datenDatei, builder.Configuration["empfang"] ?? Path.Combine(Path.GetTempPath(), "portal-empfang"));
        var app = builder.Build();
        portal.Verbinde(app.MapGroup(Basis));
        return app;
    }

    void Verbinde(RouteGroupBuilder api)
    {
        api.AddEndpointFilter(async (context, next) =>
        {
            var pfad = context.HttpContext.Request.Path.Value!;
            var offen = pfad.EndsWith("/ping") || pfad.EndsWith("/anmeldung/gueltige-anmeldung");
            if (!offen && !tokens.ContainsKey(context.HttpContext.Request.Headers["auth-token"].ToString()))
                return Results.Unauthorized();
            return await next(context);
        });

        api.MapGet("ping", () => Results.Ok());
        api.MapGet("anmeldung/gueltige-anmeldung", (string? Benutzername, string? Kennwort) => Anmelden(Benutzername, Kennwort));
        api.MapGet("stammdaten", (HttpRequest request, string appguid, int erfassteproben) => Stammdaten(request, appguid));
        api.MapPost("probe/speichern", async (HttpRequest request, string appguid) =>
            ProbeSpeichern(appguid, await JsonNode.ParseAsync(request.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true })));
        api.MapPost("probe/bild-speichern", async (HttpRequest request, string dateiname, int probennr, string appguid) =>
            await BildSpeichern(request, dateiname, probennr, appguid));
        api.MapPost("probe/freigeben", (string appguid, int probennr) => Freigeben(appguid, probennr));
        api.MapPost("ocr", async (HttpRequest request, string appguid) => await Ocr(request));
    }

    IResult Anmelden(string? benutzername, string? kennwort)
    {
        var benutzer = daten["Benutzer"]!.AsArray().Select(b => b!.AsObject())
            .FirstOrDefault(b => (string?)b["Benutzername"] == benutzername && (string?)b["Kennwort"] == kennwort);
        if (benutzer == null)
            return Results.Json(new JsonObject { ["GueltigeAnmeldung"] = false, ["Begruendung"] = "Benutzername oder Kennwort sind ungültig." });

        var token = Guid.NewGuid().ToString("N");
        lock (tokens) tokens[token] = benutzer;
        return Results.Json(new JsonObject
        {
            ["GueltigeAnmeldung"] = true,
            ["AuthToken"] = token,
            ["Name"] = benutzer["Name"]!.DeepClone(),
            ["AnsprechpartnerID"] = benutzer["AnsprechpartnerID"]!.DeepClone(),
        });
    }

    /// <summary>The numbers reserved for the device and not yet received, topped up to a fixed count.</summary>
    IResult Stammdaten(HttpRequest request, string appguid)
    {
        var benutzer = tokens[request.Headers["auth-token"].ToString()];
        List<int> offen;
        lock (reservierungen)
        {
            var reserviert = reservierungen.TryGetValue(appguid, out var liste) ? liste : reservierungen[appguid] = new();
            while (reserviert.Count(n => !erhalten.ContainsKey(n)) < (int)daten["ReservierteAnzahl"]!)
                reserviert.Add(zaehler++);
            offen = reserviert.Where(n => !erhalten.ContainsKey(n)).ToList();
        }
        return Results.Json(new JsonObject
        {
            ["VollstaendigerBenutzerName"] = benutzer["Name"]!.DeepClone(),
            ["Proben"] = new JsonObject
            {
                ["Textvorlagen"] = daten["Textvorlagen"]!.DeepClone(),
                ["EigenschaftBezeichnungen"] = daten["EigenschaftBezeichnungen"]!.DeepClone(),
                ["Vorlagen"] = daten["Vorlagen"]!.DeepClone(),
                ["ReservierteProbenNummern"] = new JsonArray(offen.Select(n => (JsonNode)n).ToArray()),
            },
        });
    }

    IResult ProbeSpeichern(string appguid, JsonNode? probe)
    {
        var probenNr = (int?)probe?["ProbenNr"] ?? 0;
        lock (reservierungen)
        {
            if (!reservierungen.TryGetValue(appguid, out var reserviert) || !reserviert.Contains(probenNr))
                return Results.BadRequest($"Die Probennummer {probenNr} ist nicht für dieses Gerät reserviert.");
            erhalten[probenNr] = (appguid, false);
        }
        File.WriteAllText(Path.Combine(empfang, $"probe-{probenNr}.json"), probe!.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        return Results.Ok();
    }

    async Task<IResult> BildSpeichern(HttpRequest request, string dateiname, int probennr, string appguid)
    {
        lock (reservierungen)
        {
            if (!erhalten.TryGetValue(probennr, out var probe) || probe.AppGuid != appguid)
                return Results.BadRequest($"Die Probe {probennr} ist nicht bekannt.");
        }
        var ordner = Directory.CreateDirectory(Path.Combine(empfang, $"probe-{probennr}-bilder"));
        await using (var datei = File.Create(Path.Combine(ordner.FullName, Path.GetFileName(dateiname))))
            await request.Body.CopyToAsync(datei);
        return Results.Created();
    }

    IResult Freigeben(string appguid, int probennr)
    {
        lock (reservierungen)
        {
            if (!erhalten.TryGetValue(probennr, out var probe) || probe.AppGuid != appguid)
                return Results.BadRequest($"Die Probe {probennr} ist nicht bekannt.");
            erhalten[probennr] = (appguid, true);
        }
        File.AppendAllText(Path.Combine(empfang, "freigaben.txt"), $"{probennr}\n");
        return Results.Ok();
    }

    /// <summary>
    /// Reads the image with tesseract and answers the text-recognition JSON the app reads: one
    /// page with its lines and words, each with an 8-number box (corners clockwise from top left).
    /// </summary>
    static async Task<IResult> Ocr(HttpRequest request)
    {
        var bild = Path.GetTempFileName();
        try
        {
            await using (var datei = File.Create(bild))
                await request.Body.CopyToAsync(datei);
            var tesseract = Process.Start(new ProcessStartInfo("tesseract", [bild, "stdout", "-l", "deu", "tsv"])
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            })!;
            var tsv = await tesseract.StandardOutput.ReadToEndAsync();
            await tesseract.WaitForExitAsync();
            if (tesseract.ExitCode != 0)
                return Results.Problem(await tesseract.StandardError.ReadToEndAsync());

            var seite = new JsonObject { ["page"] = 1, ["angle"] = 0, ["unit"] = "pixel" };
            var zeilen = new Dictionary<string, (JsonArray Woerter, int L, int T, int R, int B)>();
            foreach (var zeile in tsv.Split('\n').Skip(1).Select(z => z.Split('\t')).Where(z => z.Length >= 12))
            {
                int[] zahl = zeile[..10].Select(z => int.Parse(z, CultureInfo.InvariantCulture)).ToArray();
                var (ebene, links, oben, breite, hoehe) = (zahl[0], zahl[6], zahl[7], zahl[8], zahl[9]);
                if (ebene == 1)
                {
                    seite["width"] = breite;
                    seite["height"] = hoehe;
                }
                if (ebene != 5 || string.IsNullOrWhiteSpace(zeile[11])) continue;
                var schluessel = $"{zahl[2]}.{zahl[3]}.{zahl[4]}";
                var z = zeilen.TryGetValue(schluessel, out var vorhanden) ? vorhanden : (Woerter: new JsonArray(), L: links, T: oben, R: links + breite, B: oben + hoehe);
                z.Woerter.Add(new JsonObject { ["text"] = zeile[11].Trim(), ["boundingBox"] = Box(links, oben, links + breite, oben + hoehe) });
                zeilen[schluessel] = (z.Woerter, Math.Min(z.L, links), Math.Min(z.T, oben), Math.Max(z.R, links + breite), Math.Max(z.B, oben + hoehe));
            }
            seite["lines"] = new JsonArray(zeilen.Values.Select(z => (JsonNode)new JsonObject
            {
                ["boundingBox"] = Box(z.L, z.T, z.R, z.B),
                ["text"] = string.Join(" ", z.Woerter.Select(w => (string)w!["text"]!)),
                ["words"] = z.Woerter,
            }).ToArray());
            return Results.Json(new JsonObject
            {
                ["status"] = "succeeded",
                ["analyzeResult"] = new JsonObject { ["readResults"] = new JsonArray(seite) },
            });
        }
        finally
        {
            File.Delete(bild);
        }
    }

    static JsonArray Box(int l, int t, int r, int b) => new(l, t, r, t, r, b, l, b);
}
