/*
 * One OCR text line, with its box as a flat list of integer coordinates and its words.
 */
using System.Collections.Generic;

namespace GALTEBEX.CheckInApp.Models
{
    public class OCRLine
    {
        public List<int> boundingBox { get; set; }
        public List<OCRWord> words { get; set; }
    }
}
