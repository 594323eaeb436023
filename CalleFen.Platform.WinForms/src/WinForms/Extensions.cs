/*
 * Adds a GetDisplayValue extension for RowData that returns the first non-empty text from a chain
 * of fallbacks, ending with the row id written as a string.
 */
using System;
using System.Text;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms
{
    static class Extensions
    {
        private const string DisplayString = "DisplayString";
        private const string DisplayValue = "DisplayValue";

        public static string GetDisplayValue(this RowData self)
        {
            if (self == null)
                return null;

            // Lookup order is the DisplayString field, then the DisplayValue field, then the row's
            // own DisplayString property, then Id. For example, a row whose two fields are empty
            // but whose property holds "Report" yields "Report".
            String disp = TryGetString(self, DisplayString);

            if (String.IsNullOrEmpty(disp))
            {
                disp = TryGetString(self, DisplayValue);
                if (String.IsNullOrEmpty(disp))
                {
                    disp = self.DisplayString;

                    if (String.IsNullOrEmpty(disp))
                        disp = ConvertHelper.GuidToString(self.Id);
                }
            }

            return disp;
        }

        private static string TryGetString(this RowData self, string alias)
        {
            if (self == null)
                return null;

            // An ObjectManagerException from GetString becomes null so the fallback chain moves
            // on; any other exception is rethrown unchanged.
            try
            {
                return self.GetString(alias);
            }
            catch (ObjectManagerException) { return null; }
            catch { throw; }
        }
    }
}
