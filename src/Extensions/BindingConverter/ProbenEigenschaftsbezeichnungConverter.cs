/*
 * Turns a dictionary of property captions into the caption stored under LabelName, and falls back
 * to LabelName itself while no dictionary or no matching key is present. The first caption found
 * is cached in result and returned on every later call, whatever value is bound then.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace GALTEBEX.CheckInApp.Extensions.BindingConverter
{
    public class ProbenEigenschaftsbezeichnungConverter : IValueConverter
    {
        public string LabelName { get; set; }
        /// <summary>
        /// Stays empty until a caption has been found; once it is non-empty, Convert returns it at
        /// once.
        /// </summary>
        private string result = "";
        public object Convert(object value, Type targetType, object parameter,
                                          CultureInfo culture)
        {
            //nach allererster Konvertierung gilt wert als gesetzt
            if (result.Length > 0) return result;

            var valueType = value?.GetType();

            //unbekanntes oder noch kein Objekt, entweder sofort zurück oder falsch konvertiert
            if (valueType is null || !valueType.IsGenericType || valueType.GetGenericTypeDefinition() != typeof(Dictionary<,>))
                return LabelName;

            var eigenschaften = (Dictionary<string, string>)value;


            if (eigenschaften.ContainsKey(LabelName))
            {
                result = eigenschaften[LabelName];
                //wert setzen!
                return eigenschaften[LabelName];
            }

            return LabelName;
        }



        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
            => null;
    }
}
