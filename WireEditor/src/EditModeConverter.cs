/*
 * Converts between the integer edit mode and a bool so that WPF toggle controls can bind to it.
 * Convert reports whether the bound mode matches the mode picked by the string parameter.
 * ConvertBack turns a checked state back into a mode and falls back to the selector mode when
 * unchecked. The parameter uses its own 0–4 numbering rather than EditModeEnum's values: "1" means
 * EDIT_MODE_BACK_LINE, whose value is 2, and "3" means EDIT_MODE_LINE_EDIT, whose value is 5.
 */
using System;
using System.Windows.Data;

namespace WireEditor
{
    /// <summary>
    /// WireCanvasの編集モードとの変換クラス
    /// </summary>
    public class EditModeConverter : IValueConverter
    {
        /// <summary>
        /// Mvvm（モデル側→View側）
        ///   WireCanvasのEditModeがparameterと一致したらOK
        /// </summary>
        /// <param name="value">ソースデータ（WireCanvasのEditMode）</param>
        /// <param name="targetType">対象データの型</param>
        /// <param name="parameter">変換パラメーター（EditModeとの比較)</param>
        /// <param name="culture">カルチャー情報、nullの場合は、CurrentCultureが使用される</param>
        /// <returns>変換された値</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The source must unbox to an int; a null value throws here before the parameter is
            // read.
            var editMode = (int)value;
            // The parameter must be a string holding a whole number; int.Parse throws on null, an
            // empty string or text such as "one".
            var mode = int.Parse(parameter as string);
            switch(mode) {
            // Example: with EditMode 3 (EDIT_MODE_FRONT_LINE), parameter "2" gives true and
            // parameter "1" gives false; only one parameter value can match any given mode.
            case 0: return editMode == (int)EditModeEnum.EDIT_MODE_SELECTOR;
            case 1: return editMode == (int)EditModeEnum.EDIT_MODE_BACK_LINE;
            case 2: return editMode == (int)EditModeEnum.EDIT_MODE_FRONT_LINE;
            case 3: return editMode == (int)EditModeEnum.EDIT_MODE_LINE_EDIT;
            case 4: return editMode == (int)EditModeEnum.EDIT_MODE_POINT;
            // A parameter outside 0–4 gives boxed int 0, not a bool.
            default: return 0;
            }
        }

        /// <summary>
        /// TwowayではVMからModelにも変換出来るが…
        /// Onewayにしてあるので呼ばれない…今は
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // System.Convert.ToBoolean maps null to false, so a cleared control behaves like an
            // unchecked one.
            var flag = System.Convert.ToBoolean(value);
            var mode = int.Parse(parameter as string);
            switch(mode) {
            // Parameter "0" gives the selector mode whatever the flag is, because unchecking the
            // selector has no other mode to fall back to.
            case 0: return (int)EditModeEnum.EDIT_MODE_SELECTOR;
            // Example: unchecking the "1" control yields EDIT_MODE_SELECTOR (0), and checking it
            // yields EDIT_MODE_BACK_LINE (2).
            case 1: return (flag) ? (int)EditModeEnum.EDIT_MODE_BACK_LINE : (int)EditModeEnum.EDIT_MODE_SELECTOR;
            case 2: return (flag) ? (int)EditModeEnum.EDIT_MODE_FRONT_LINE : (int)EditModeEnum.EDIT_MODE_SELECTOR;
            case 3: return (flag) ? (int)EditModeEnum.EDIT_MODE_LINE_EDIT : (int)EditModeEnum.EDIT_MODE_SELECTOR;
            case 4: return (flag) ? (int)EditModeEnum.EDIT_MODE_POINT : (int)EditModeEnum.EDIT_MODE_SELECTOR;
            default: return 0;
            }
        }
    }
}
