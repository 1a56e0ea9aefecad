/*
 * Holds the analysis part of an OCR reply, with version fields and one entry per read page.
 */
namespace GALTEBEX.CheckInApp.Models;

public class AnalyzeResult
{
    public string version { get; set; }
    public string modelVersion { get; set; }
    public List<OCRPage> readResults { get; set; }
}
