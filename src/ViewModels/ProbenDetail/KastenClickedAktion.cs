/*
 * Enum naming the two actions on a Kasten click, Hinzufuegen and Entfernen.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.Services.Bilder;
using GALTEBEX.CheckInApp.Services.EtikettenDrucker;
using GALTEBEX.CheckInApp.Services.Kamera;
using GALTEBEX.CheckInApp.Services.Proben;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Media;

namespace GALTEBEX.CheckInApp.ViewModels.ProbenDetail;

public enum KastenClickedAktion
{
	/// <summary>
	/// Explicit values 0 and 1 keep the numeric mapping fixed if the members are reordered.
	/// </summary>
	Hinzufuegen = 0,
	Entfernen = 1,
}
