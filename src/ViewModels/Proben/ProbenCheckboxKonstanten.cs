/*
 * Three string constants naming the selection states KEINE, TEILE and ALLE; callers compare
 * against these exact strings.
 */
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.Services.Proben;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GALTEBEX.CheckInApp.ViewModels.Proben;

public static class ProbenCheckboxKonstanten
{
	public const string KEINE = "KEINE";
	public const string TEILE = "TEILE";
	public const string ALLE = "ALLE";
}
