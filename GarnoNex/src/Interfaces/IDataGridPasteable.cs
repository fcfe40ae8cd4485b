/*
 * Declares pasting a list of clipboard strings into a start-to-end index range.
 */
using System.Collections.Generic;

namespace GarnoNex.Interfaces
{
    public interface IDataGridPasteable
    {
        void OnPaste(List<string> clipBoardContentArray, int startIndex, int endIndex);
    }
}
