// Stand-in for the validation result of the outside MCDatabaseValidator library, which can't be had.
using System.Collections.Generic;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Models
{
    /// <summary>
    /// Result of one validation rule: the broken rules found, for the value as a whole, per row
    /// index of the checked list, or per flow value.
    /// </summary>
    public class ValidationItem
    {
        /// <summary>
        /// Creates an empty result (no error).
        /// </summary>
        public ValidationItem()
        {
            AttributeName = string.Empty;
            SimpleErrorMessage = ErrorMessage.NoError;
            SimpleErrorMessageList = new List<ErrorMessage>();
            RowErrorMessageDictionary = new Dictionary<int, ErrorMessage>();
            FloatValueErrorMessageDictionary = new Dictionary<float, ErrorMessage>();
        }

        /// <summary>
        /// Name of the checked value, as the caller gave it.
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// The first error found for the value as a whole; NoError when none.
        /// </summary>
        public ErrorMessage SimpleErrorMessage { get; set; }

        /// <summary>
        /// All errors found for the value as a whole, in the order found.
        /// </summary>
        public List<ErrorMessage> SimpleErrorMessageList { get; }

        /// <summary>
        /// Error per row index of the checked list (the first one found for a row).
        /// </summary>
        public Dictionary<int, ErrorMessage> RowErrorMessageDictionary { get; }

        /// <summary>
        /// Error per flow value of the checked rows (the first one found for a flow).
        /// </summary>
        public Dictionary<float, ErrorMessage> FloatValueErrorMessageDictionary { get; }

        /// <summary>
        /// True when any error was found.
        /// </summary>
        public bool HasErrors
        {
            get { return SimpleErrorMessageList.Count > 0 || RowErrorMessageDictionary.Count > 0 || FloatValueErrorMessageDictionary.Count > 0; }
        }

        /// <summary>
        /// Records an error of the value as a whole.
        /// </summary>
        internal void Add(ErrorMessage error)
        {
            if (SimpleErrorMessageList.Count == 0)
            {
                SimpleErrorMessage = error;
            }
            SimpleErrorMessageList.Add(error);
        }

        /// <summary>
        /// Records an error of a row, unless the row already has one.
        /// </summary>
        internal void AddRow(int row, ErrorMessage error)
        {
            if (!RowErrorMessageDictionary.ContainsKey(row))
            {
                RowErrorMessageDictionary[row] = error;
            }
        }

        /// <summary>
        /// Records an error of a flow value, unless the value already has one.
        /// </summary>
        internal void AddValue(float value, ErrorMessage error)
        {
            if (!FloatValueErrorMessageDictionary.ContainsKey(value))
            {
                FloatValueErrorMessageDictionary[value] = error;
            }
        }
    }
}
