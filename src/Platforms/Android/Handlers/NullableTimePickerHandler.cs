/*
 * Android time picker handler that lets a NullableTimePicker stay empty. It swaps the Time and
 * Format mappings so the text field shows either the formatted NullableTime or the placeholder. It
 * also routes showing and hiding to its own dialog. That dialog is mirrored into the base class's
 * private _dialog field through reflection, so both classes use the same instance. Confirming the
 * dialog stores the chosen time, and its extra "Entfernen" button clears it.
 */
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Widget;
using GALTEBEX.CheckInApp.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace GALTEBEX.CheckInApp.Platforms.Android.Handlers
{
    /// <summary>
    /// A custom <see cref="TimePickerHandler"/> for the Android platform that allows to leave times empty.
    /// </summary>
    public class NullableTimePickerHandler : TimePickerHandler
    {
        /// <summary>
        /// Reflection handle to the base TimePickerHandler's private _dialog field, looked up once
        /// in the constructor.
        /// </summary>
        private readonly FieldInfo _dialogFieldInfo;
        private TimePickerDialog _dialog;

        public NullableTimePickerHandler()
        {
            // Listen to the mapping of Time and Format to show the correct time in the text field.
            Mapper.ModifyMapping<ITimePicker, ITimePickerHandler>(nameof(ITimePicker.Time), ModifyTimeAndFormatMapping);
            Mapper.ModifyMapping<ITimePicker, ITimePickerHandler>(nameof(ITimePicker.Format), ModifyTimeAndFormatMapping);
            
            // Get the private field "_dialog" via reflection.
            // The field is required to show and hide the picker dialog more efficiently.
            _dialogFieldInfo = this.GetType().BaseType?.GetField("_dialog", BindingFlags.NonPublic | BindingFlags.Instance);
            // Without this field the Dialog setter could not keep the base class in sync, so
            // construction fails at once.
            if (_dialogFieldInfo == null)
            {
                throw new InvalidOperationException($"The private field \"_dialog\" could not be found via reflection.");
            }
        }
        
        private TimePickerDialog Dialog
        {
            get => _dialog;
            // Writes the base field first and then the local copy, so the base handler and this
            // class refer to the same dialog.
            set
            {
                _dialogFieldInfo.SetValue(this, value);
                _dialog = value;
            }
        }

        protected override MauiTimePicker CreatePlatformView()
        {
            MauiTimePicker timePicker = new MauiTimePicker(Context)
            {
                ShowPicker = ShowPickerDialog,
                HidePicker = HidePickerDialog,
            };
            // The dialog is built up front only when a virtual view exists. Its time is
            // NullableTime, or otherwise the current hour and minute with seconds dropped, e.g.
            // 14:37:52 becomes 14 and 37.
            if (VirtualView != null)
            {
                var nullableTimePicker = GetNullableTimePicker();
                var defaultTime = DateTime.Now;
                TimeSpan initialTime = nullableTimePicker.NullableTime ?? new TimeSpan(defaultTime.Hour, defaultTime.Minute, 0);
                Dialog = CreateTimePickerDialog(initialTime.Hours, initialTime.Minutes);
            }

            return timePicker;
        }
        
        private void ShowPickerDialog()
        {
            if (VirtualView == null) return;
            // A dialog that is already visible is left alone rather than shown again.
            if (Dialog is {IsShowing: true}) return;
            
            var nullableTimePicker = GetNullableTimePicker();
            var defaultTime = DateTime.Now;
            TimeSpan initialTime = nullableTimePicker.NullableTime ?? new TimeSpan(defaultTime.Hour, defaultTime.Minute, 0);
            ShowPickerDialog(initialTime.Hours, initialTime.Minutes);
        }

        private void ShowPickerDialog(int hour, int minute)
        {
            // An existing dialog is reused, and the requested time is applied after it appears.
            Dialog ??= CreateTimePickerDialog(hour, minute);
            
            // We found that it's often the fastest to show the picker dialog and then set the time instead of setting the time and then showing the dialog.
            EventHandler setTimeLater = null;
            setTimeLater = (sender, e) =>
            {
                // In this event handler we set the time properly after the dialog is shown.
                Dialog.UpdateTime(hour, minute);
                // The handler removes itself, so it runs once per show and does not pile up on a
                // reused dialog.
                Dialog.ShowEvent -= setTimeLater;
            };
            Dialog.ShowEvent += setTimeLater;
            Dialog.Show();
        }

        private void HidePickerDialog()
        {
            Dialog?.Hide();
        }
        
        protected override TimePickerDialog CreateTimePickerDialog(int hour, int minute)
        {
            // Confirming stores the picked hour and minute as NullableTime with zero seconds, in
            // 24-hour view.
            var dialog = new TimePickerDialog(Context, (o, e) =>
            {
                if (VirtualView != null)
                {
                   GetNullableTimePicker().NullableTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
                }
            }, hour, minute, is24HourView: true);
            
            // The neutral button removes focus, sets Time to zero and then calls ClearTime on the
            // picker.
            dialog.SetButton3("Entfernen", (sender, e) =>
            {
                if (VirtualView != null)
                {
                    var nullableTimePicker = GetNullableTimePicker();
                    nullableTimePicker.Unfocus();
                    nullableTimePicker.Time = TimeSpan.Zero;
                    nullableTimePicker.ClearTime();
                }
            });
            return dialog;
        }
        
        /// <summary>
        /// The text field shows NullableTime formatted with the picker's Format, or PlaceHolder
        /// when no time is set.
        /// </summary>
        public static void MapNullableTime(ITimePickerHandler handler, NullableTimePicker timePicker)
        {
            if (timePicker.NullableTime != null)
            {
                handler.PlatformView.Text = timePicker.NullableTime.Value.ToString(timePicker.Format);
            }
            else
            {
                handler.PlatformView.Text = timePicker.PlaceHolder;
            }
        }
        
        private static void ModifyTimeAndFormatMapping(ITimePickerHandler handler, ITimePicker timePicker, Action<ITimePickerHandler, ITimePicker> action)
        {
            if (timePicker is NullableTimePicker nullableTimePicker)
            {
                MapNullableTime(handler, nullableTimePicker);
            }
            else
            {
                // Other pickers keep the default mapping, and a null default action is skipped.
                action?.Invoke(handler, timePicker);
            }
        }
        
        /// <summary>
        /// This is a direct cast, so a VirtualView that is not a NullableTimePicker throws
        /// InvalidCastException.
        /// </summary>
        private NullableTimePicker GetNullableTimePicker()
            => (NullableTimePicker) VirtualView;
    }
}
