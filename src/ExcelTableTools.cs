/*
 * Copies one NPOI spreadsheet cell into a property of obj through reflection. The conversion is
 * chosen by the property's declared type, and a default is written whenever the cell is missing or
 * of an unexpected kind.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Reflection;

public class ExcelTableTools
{
    /// <summary>
    /// Returns false and writes nothing when the property is not a string, int, float, bool or
    /// short. Otherwise it writes a value and returns true. A null cell or a cell of the wrong kind
    /// gives "", 0 or false; for example, a string cell for an int property yields 0.
    /// </summary>
    public static bool SetValue<T>(PropertyInfo info, T obj, ICell cell)
    {
        if (info.PropertyType == typeof(string))
        {
            if (cell != null && cell.CellType == CellType.String)
            {
                info.SetValue(obj, cell.StringCellValue, null);
            }
            else
            {
                info.SetValue(obj, "", null);
            }
        }
        else if (info.PropertyType == typeof(int))
        {
            if (cell != null && cell.CellType == CellType.Numeric)
            {
                // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
                info.SetValue(obj, (int)cell.NumericCellValue, null);
            }
            else
            {
                info.SetValue(obj, 0, null);
            }
        }
        else if (info.PropertyType == typeof(float))
        {
            if (cell != null && cell.CellType == CellType.Numeric)
            {
                info.SetValue(obj, (float)cell.NumericCellValue, null);
            }
            else
            {
                info.SetValue(obj, 0.0f, null);
            }
        }
        else if (info.PropertyType == typeof(bool))
        {
            if (cell != null && cell.CellType == CellType.Numeric)
            {
                // Numeric cells count as true when nonzero, so 0.5 gives true; boolean cells are
                // read directly.
                info.SetValue(obj, (cell.NumericCellValue != 0), null);
            }
            else if (cell != null && cell.CellType == CellType.Boolean)
            {
                info.SetValue(obj, cell.BooleanCellValue, null);
            }
            else
            {
                info.SetValue(obj, false, null);
            }
        }
        else if (info.PropertyType == typeof(short))
        {
            if (cell != null && cell.CellType == CellType.Numeric)
            {
                info.SetValue(obj, (short)cell.NumericCellValue, null);
            }
            else
            {
                info.SetValue(obj, (short)0, null);
            }
        }
        else
        {
            return false;
        }
        return true;
    }
}
