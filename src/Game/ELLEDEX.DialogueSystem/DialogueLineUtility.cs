using System.Collections.Generic;

namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// Splits dialogue texts into the lines shown one after the other.
    /// </summary>
    public static class DialogueLineUtility
    {
        /// <summary>
        /// Fills _liLines (cleared first) with the lines of _strText, each at most _iMaxLineLength characters long and
        /// broken between words (a longer word gets a line of its own, cut), and returns how many there are.
        /// </summary>
        public static int iCreateDialogueLinesFromTextNonAlloc(string _strText, int _iMaxLineLength, List<string> _liLines)
        {
            _liLines.Clear();
            string strLine = string.Empty;
            foreach (string strWord in (_strText ?? string.Empty).Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            {
                string strRest = strWord;
                while (strRest.Length > _iMaxLineLength)
                {
                    if (strLine.Length > 0)
                    {
                        _liLines.Add(strLine);
                        strLine = string.Empty;
                    }
                    _liLines.Add(strRest.Substring(0, _iMaxLineLength));
                    strRest = strRest.Substring(_iMaxLineLength);
                }
                if (strLine.Length == 0)
                {
                    strLine = strRest;
                }
                else if (strLine.Length + 1 + strRest.Length <= _iMaxLineLength)
                {
                    strLine += " " + strRest;
                }
                else
                {
                    _liLines.Add(strLine);
                    strLine = strRest;
                }
            }
            if (strLine.Length > 0 || _liLines.Count == 0)
            {
                _liLines.Add(strLine);
            }
            return _liLines.Count;
        }
    }
}
