using Android.App;
using Android.Content;
using Android.Runtime;
using Microsoft.Maui.Handlers;
using System.Reflection;
using GALTEBEX.CheckInApp.Controls;
using Microsoft.Maui.Platform;
using Microsoft.Maui;

namespace GALTEBEX.CheckInApp.Platforms.Android.Handlers
{
    /// <summary>
    /// Date picker whose value may be null. Without a date it shows PlaceHolder as its text, and
    /// its dialog gets an extra button that clears the date.
    /// </summary>
    public class NullableDatePickerHandler : DatePickerHandler
    {
        /// <summary>
        /// Writes the date, formatted with the picker's Format, or else the placeholder into the
        /// native text field. Both Date and Format changes end here.
        /// </summary>
        public static void MapNullableDate(IDatePickerHandler handler, NullableDatePicker datePicker)
        {
            if (datePicker.NullableDate.HasValue)
            {
                handler.PlatformView.Text = datePicker.NullableDate.Value.ToString(datePicker.Format);
            }
            else
            {
                handler.PlatformView.Text = datePicker.PlaceHolder;
            }
        }

        /// <summary>
        /// Only NullableDatePicker views take the nullable path. Any other date picker keeps the
        /// mapping passed in as action.
        /// </summary>
        private static void ModifyDateAndFormatMapping(IDatePickerHandler handler, IDatePicker datePicker, Action<IDatePickerHandler, IDatePicker> action)
        {
            if (datePicker is NullableDatePicker nullableDatePicker)
            {
                MapNullableDate(handler, nullableDatePicker);
            }
            else
            {
                action?.Invoke(handler, datePicker);
            }
        }

        public NullableDatePickerHandler()
            : base(Mapper)
        {
            Mapper.ModifyMapping(nameof(IDatePicker.Date), ModifyDateAndFormatMapping);
            Mapper.ModifyMapping(nameof(IDatePicker.Format), ModifyDateAndFormatMapping);

            // GetType() is the runtime type here, so BaseType is DatePickerHandler, which owns the
            // private "_dialog" field. Throwing here makes a missing field fail at construction
            // instead of at the first SetValue.
            _dialogFieldInfo = base.GetType().BaseType.GetField("_dialog", BindingFlags.NonPublic | BindingFlags.Instance);
            if (_dialogFieldInfo == null)
            {
                throw new InvalidOperationException("The private field \"_dialog\" could not be found via reflection.");
            }
        }

        private readonly FieldInfo _dialogFieldInfo;

        private DatePickerDialog? _dialog;
        /// <summary>
        /// The setter writes the dialog into the base class's private field as well as this one, so
        /// base code reading "_dialog" sees the same instance.
        /// </summary>
        private DatePickerDialog? Dialog
        {
            get
            {
                return _dialog;
            }
            set
            {
                _dialogFieldInfo.SetValue(this, value);
                _dialog = value;
            }
        }

        protected override MauiDatePicker CreatePlatformView()
        {
            var mauiDatePicker = new MauiDatePicker(Context)
            {
                ShowPicker = ShowPickerDialog,
                HidePicker = HidePickerDialog
            };

            if (VirtualView != null)
            {
                // Without a date the dialog opens on today. Android months are zero-based, so
                // March (3) is passed as 2.
                var date = GetNullableDatePicker().NullableDate ?? DateTime.Today;
                Dialog = CreateDatePickerDialog(
                    date.Year,
                    date.Month - 1,
                    date.Day
                );
            }

            return mauiDatePicker;
        }

        protected override DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        {
            var datePickerDialog = new DatePickerDialog(
                Context,
                (_, e) =>
                {
                    // The chosen date is written back to NullableDate, which then drives the text
                    // through MapNullableDate.
                    if (VirtualView != null)
                        GetNullableDatePicker().NullableDate = e.Date;
                },
                year,
                month,
                day
            );

            // https://stackoverflow.com/questions/7187281/adding-an-item-to-a-numberpicker-dialog
            datePickerDialog.SetButton3("Entfernen", (sender, e) =>
            {
                // The neutral third button clears the value to null instead of picking a date.
                if (VirtualView != null)
                    GetNullableDatePicker().NullableDate = null;
            });

            return datePickerDialog;

        }

        NullableDatePicker GetNullableDatePicker()
        {
            // Throws InvalidCastException if the handler is attached to a view that is not a
            // NullableDatePicker.
            return (NullableDatePicker)VirtualView;
        }

        private void ShowPickerDialog()
        {
            if (VirtualView == null)
            {
                return;
            }

            // A second show request while the dialog is open is ignored.
            if (Dialog != null && Dialog.IsShowing)
            {
                return;
            }

            var date = GetNullableDatePicker().NullableDate ?? DateTime.Today;
            ShowPickerDialog(
                date.Year,
                date.Month - 1,
                date.Day
            );
        }

        void ShowPickerDialog(int year, int month, int day)
        {
            EventHandler? setDateLater;

            if (Dialog == null)
            {
                // If the native dialog hasn't been created yet, create it
                Dialog = CreateDatePickerDialog(year, month, day);
            }
            else
            {
                // If it has though, the native dialog might already be visible. We can't update the date
                // until it's completely opened, otherwise it won't update the UI. See the issue below:
                // https://github.com/xamarin/Xamarin.Forms/issues/12837

                // So instead, we hook into the ShowEvent and perform the update there instead. This event is
                // fired by the framework when the dialog is ready to consume date updates. At the point
                // it's fired, it's "now" safe to update, and the UI updates right away.

                // We also have to make sure we unsubscribe every time we show the dialog, so we don't create
                // an infinite callback loop of EventHandlers.

                setDateLater = null;
                setDateLater = (sender, e) =>
                {
                    // Reset the datestamp each time it's reshown, in case it's been changed since
                    Dialog.UpdateDate(year, month, day);
                    Dialog.ShowEvent -= setDateLater;
                };
                Dialog.ShowEvent += setDateLater;
            }

            Dialog.Show();
        }

        void HidePickerDialog()
        {
            Dialog?.Hide();
        }
    }
}
