using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.QbaseHandlers;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// A shunt station: the product's data are edited as one variant, which shares the product's
    /// attributes and dimensions. Besides the dimensions and the electrical connection it edits
    /// the function of each pipe connection of its qmodel (kept in the product's
    /// qpdPipeConnectionInfo attribute): every supply or return connection of the primary and
    /// secondary circuits needs its counterpart (10 with 11, 12 with 13, ... 24 with 25) on the
    /// same sub item.
    /// </summary>
    public class ShuntVariantVM : VariantVM
    {
        /// <summary>
        /// The product attribute that holds the pipe connections.
        /// </summary>
        public const string PipeConnectionInfoAttributeName = "qpdPipeConnectionInfo";

        /// <summary>
        /// The supply and return functions that pair with each other.
        /// </summary>
        private static readonly Dictionary<short, short> PairedFunctions = new Dictionary<short, short>
        {
            { 10, 11 }, { 11, 10 }, { 12, 13 }, { 13, 12 }, { 14, 15 }, { 15, 14 },
            { 20, 21 }, { 21, 20 }, { 22, 23 }, { 23, 22 }, { 24, 25 }, { 25, 24 }
        };

        private readonly ProductVM productVM;

        public ShuntVariantVM(ProductVM productVM, MainVM mainVM)
            : base(null, mainVM)
        {
            this.productVM = productVM;
            Variant template = new VariantFactory().GetVariantTemplate(productVM.Product.ClassID, productVM.Product);
            template.Attributes = productVM.Product.Attributes;
            template.Dimensions = productVM.Product.Dimensions;
            Variant = template;
            PowerSupplyVM = new PowerSupplyVM(this);
            IsValidationAllowed = true;
            SetPipeConnections();
            ValidateConnections();
        }

        /// <summary>
        /// The shunt product.
        /// </summary>
        public Product Product => productVM.Product;

        /// <summary>
        /// The electrical connection data of the shunt.
        /// </summary>
        public PowerSupplyVM PowerSupplyVM
        {
            get => PropertyValue(() => PowerSupplyVM);
            set => SetPropertyValue(() => PowerSupplyVM, value);
        }

        /// <summary>
        /// The pipe connections of the shunt's qmodel; null when the product has none.
        /// </summary>
        public ObservableCollection<QpdPipeConnectionInfoVM> PipeConnections
        {
            get => PropertyValue(() => PipeConnections);
            set => SetPropertyValue(() => PipeConnections, value);
        }

        /// <summary>
        /// Whether a supply or return connection lacks its counterpart.
        /// </summary>
        public bool IsPipeConnectionsValidationErrors
        {
            get => PropertyValue(() => IsPipeConnectionsValidationErrors);
            set => SetPropertyValue(() => IsPipeConnectionsValidationErrors, value);
        }

        /// <summary>
        /// The connections stored in the product, in their stored order.
        /// </summary>
        private QpdPipeConnectionInfo[] StoredConnections()
        {
            if (Product.TryGetAttribute(PipeConnectionInfoAttributeName, out ProductAttribute attribute)
                && attribute.GetValue<object>() is object[] stored)
            {
                return stored.OfType<QpdPipeConnectionInfo>().ToArray();
            }
            return null;
        }

        /// <summary>
        /// Builds a row for each stored connection, titled with the qmodel's name of the connector
        /// where the product has one.
        /// </summary>
        public void SetPipeConnections()
        {
            // The rows in the making must not write into the product (see SelectedFunctionID).
            PipeConnections = null;
            QpdPipeConnectionInfo[] connections = StoredConnections();
            if (connections == null)
            {
                return;
            }

            var connectorNames = new Dictionary<int, (string name, string description)>();
            Product.GetMappedParameterNamesOfQmdConnectors(ref connectorNames);

            var rows = new ObservableCollection<QpdPipeConnectionInfoVM>();
            foreach (QpdPipeConnectionInfo connection in connections)
            {
                string name = connectorNames.TryGetValue(connection.connId, out var mapped) && !string.IsNullOrEmpty(mapped.name)
                    ? mapped.name
                    : connection.connId.ToString();
                var row = new QpdPipeConnectionInfoVM(MainVM.CheckChanges, this)
                {
                    ConnID = connection.connId,
                    ConnIdLabel = name,
                    ConnTitle = name,
                    DN = connection.dn,
                    SubItemID = connection.subItemId,
                    FunctionID = connection.functionId
                };
                // The function's text is shown only for a known function; setting it while the
                // rows are not yet the variant's writes nothing back.
                string functionText = QpdPipeConnectionInfoVM.FunctionIDDictionary.FirstOrDefault(x => x.Value == connection.functionId).Key;
                if (functionText != null)
                {
                    row.SelectedFunctionID = functionText;
                }
                rows.Add(row);
            }
            PipeConnections = rows;
        }

        /// <summary>
        /// Writes the function, sub item and size of each row into the product's stored
        /// connection with the same id.
        /// </summary>
        public void UpdateConnectionInfo()
        {
            if (PipeConnections == null || !Product.TryGetAttribute(PipeConnectionInfoAttributeName, out ProductAttribute attribute))
            {
                return;
            }
            QpdPipeConnectionInfo[] connections = StoredConnections();
            if (connections == null)
            {
                return;
            }

            foreach (QpdPipeConnectionInfoVM row in PipeConnections)
            {
                QpdPipeConnectionInfo connection = connections.FirstOrDefault(x => x.connId == row.ConnID);
                if (connection != null)
                {
                    connection.functionId = row.FunctionID;
                    connection.subItemId = row.SubItemID;
                    connection.dn = row.DN;
                }
            }
            attribute.SetValue<object[]>(connections.Cast<object>().ToArray());
        }

        /// <summary>
        /// Every supply or return connection needs a connection with the counterpart function on
        /// the same sub item; a connection without one carries an error, which the summary shows.
        /// </summary>
        public void ValidateConnections()
        {
            bool isErrors = false;
            if (PipeConnections != null)
            {
                foreach (QpdPipeConnectionInfoVM connection in PipeConnections)
                {
                    connection.SubItemValidationErrors = string.Empty;
                    if (!PairedFunctions.TryGetValue(connection.FunctionID, out short pairedFunction))
                    {
                        continue;
                    }
                    bool isPaired = PipeConnections.Any(other => other != connection
                        && other.FunctionID == pairedFunction
                        && other.SubItemID == connection.SubItemID);
                    if (!isPaired)
                    {
                        connection.SubItemValidationErrors = $"{connection.ConnID} needs to be paired{Environment.NewLine}";
                        isErrors = true;
                    }
                }
            }
            IsPipeConnectionsValidationErrors = isErrors;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Unpaired connections make the variant invalid, as do the errors of every variant.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            base.CheckSummaryValidationErrors();
            if (IsPipeConnectionsValidationErrors)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                MainVM.CheckChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                IsTabErrors = true;
            }
        }

        /// <summary>
        /// The stored values are back: the rows show them and are checked again.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            base.InitializeWithOriginalValues();
            SetPipeConnections();
            ValidateConnections();
        }

        /// <summary>
        /// Another product's data: its connection data are read, its connections shown and
        /// checked.
        /// </summary>
        public override void OnVariantChange()
        {
            base.OnVariantChange();
            PowerSupplyVM = new PowerSupplyVM(this);
            SetPipeConnections();
            ValidateConnections();
        }
    }
}
