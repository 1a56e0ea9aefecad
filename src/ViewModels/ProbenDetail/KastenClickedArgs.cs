/*
 * Bundles a clicked OCR word and its action as read-only event data, plus a Cancel flag that
 * receivers can set.
 */
using GALTEBEX.CheckInApp.Models;

namespace GALTEBEX.CheckInApp.ViewModels.ProbenDetail {
    public class KastenClickedArgs {
        public KastenClickedArgs(OCRWord ocrWord, KastenClickedAktion aktion) {
            OCRWord = ocrWord;
            Aktion = aktion;
        }

        public OCRWord OCRWord { get; }
        public KastenClickedAktion Aktion { get; }

        /// <summary>
        /// Defaults to false and is the only property writable after construction.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
