/*
 * Top level of an OCR reply read from JSON, with status, timestamps and the analysis result.
 */
using System.Text.Json;

namespace GALTEBEX.CheckInApp.Models;

public class OCRAntwort
{
    public string status { get; set; }
    public string createdDateTime { get; set; }
    public string lastUpdatedDateTime { get; set; }
    public AnalyzeResult analyzeResult { get; set; }

    public static OCRAntwort ErhalteOCRAntwortAusString(string stringified)
    {
        // The camel-case policy lets JSON keys find these properties, because name matching is
        // case-sensitive by default.
        var options = new JsonSerializerOptions {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = true
        };

        return JsonSerializer.Deserialize<OCRAntwort>(stringified, options);
        
    }
}
