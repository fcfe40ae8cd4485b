using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MCDatabaseController.Utils
{
    /// <summary>
    /// Reading of code structures: the text that builds a size's product code from the product
    /// code and sizes, as tokens in braces such as "{C}{[-]}{H2cm}{[-]}{B2cm}". A size token is a
    /// letter (B width or length, H height, D diameter), then in series fittings the number of
    /// the diameter, the number of digits and the unit; the program's own form has a colon
    /// before the digits ("{H:2cm}").
    /// </summary>
    public class CodeStructUtils
    {
        /// <summary>
        /// Tells whether a token (without braces) is a size token of the letter.
        /// </summary>
        public delegate bool CheckMaskItem(string item, string mask);

        /// <summary>
        /// True when the token is a size token of the letter in the stored form (McrCodeStruct):
        /// the letter, digits and a unit mm, cm or dm, as "B", "D2", "H4mm".
        /// </summary>
        public static bool CheckMcrCodeStruct(string item, string mask)
        {
            return Regex.IsMatch(item, "^" + Regex.Escape(mask) + @"\d*(mm|cm|dm)?$");
        }

        /// <summary>
        /// True when the token is a size token of the letter in the program's form: the letter,
        /// in a series fitting of the class the number of one of its diameters, then a colon and
        /// digits and one of the units, as "D2", "H:3cm".
        /// </summary>
        public static bool CheckCodeStruct(string item, string mask, uint classId, IEnumerable<string> units)
        {
            string diameterNumbers = "[1-" + GetCodeStructDiameters(classId).Count + "]?";
            string unit = "(" + string.Join("|", units.Select(Regex.Escape)) + ")?";
            return Regex.IsMatch(item, "^" + Regex.Escape(mask) + diameterNumbers + @"(:\d*)?" + unit + "$");
        }

        /// <summary>
        /// The number of diameters (or of height and width pairs) in the tokens; at least 1.
        /// </summary>
        public static int GetDiameterCount(CheckMaskItem checkMaskItem, string[] items)
        {
            int diameters = items.Count(item => checkMaskItem(item, "D"));
            int heights = items.Count(item => checkMaskItem(item, "H"));
            return System.Math.Max(1, System.Math.Max(diameters, heights));
        }

        /// <summary>
        /// The choices of the number of diameters of the class, "1" up to its most: series
        /// fittings (classes whose id ends in '_', the fitting's letter before it) have 2 for a
        /// reduction, 3 for a T, Y or N branch and 4 for an X branch; other classes have 1.
        /// </summary>
        public static List<string> GetCodeStructDiameters(uint classId)
        {
            int most = 1;
            if ((classId >> 16) == '_')
            {
                switch ((char)((classId >> 8) & 0xFF))
                {
                    case 'R':
                        most = 2;
                        break;
                    case 'T':
                    case 'Y':
                    case 'N':
                        most = 3;
                        break;
                    case 'X':
                        most = 4;
                        break;
                }
            }
            return Enumerable.Range(1, most).Select(number => number.ToString()).ToList();
        }
    }
}
