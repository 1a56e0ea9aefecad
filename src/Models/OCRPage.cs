/*
 * One OCR page, with its rotation angle, its size in the given unit and its text lines.
 */
namespace GALTEBEX.CheckInApp.Models;

public class OCRPage
{
    public int page { get; set; }
    public double angle { get; set; }
    public int width { get; set; }
    public int height { get; set; }
    public string unit { get; set; }
    public List<OCRLine> lines { get; set; }
}
