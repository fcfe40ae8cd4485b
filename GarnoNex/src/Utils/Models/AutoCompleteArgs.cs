/*
 * Event arguments holding a Pattern set at construction, plus a settable DataSource and
 * CancelBinding flag that handlers can fill in.
 */
using System;
using System.Collections.Generic;

namespace GarnoNex.Utils.Models
{
    public class AutoCompleteArgs : EventArgs
    {
        public AutoCompleteArgs(string pattern)
        {
            Pattern = pattern;
        }

        public string Pattern { get; set; }
        public System.Collections.IEnumerable DataSource { get; set; }
        public bool CancelBinding { get; set; }
    }
}
