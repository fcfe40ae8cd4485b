using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models
{
    /// <summary>
    /// A product of a database class, with its variants. Product classes with rules of their
    /// own derive from it and override the hooks: ProductUpdateAfterRead, ProductUpdateBeforeSave,
    /// HandleExcludeApplication, SizingModes and Clone&lt;T&gt;.
    /// </summary>
    public class Product : BaseElement
    {
        #region Properties

        /// <summary>
        /// The product's variants.
        /// </summary>
        public List<Variant> Variants { get; set; } = new List<Variant>();

        /// <summary>
        /// True when the user has administrator rights, which allow older application versions.
        /// </summary>
        public bool IsAdminRights { get; set; }

        /// <summary>
        /// The applications (and versions) that must not use the product, comma separated.
        /// </summary>
        public string ExcludeApplication { get; set; }

        /// <summary>
        /// The product's code structure for the program.
        /// </summary>
        public string McrCodeStruct
        {
            get { return GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrCodeStruct })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.McrCodeStruct }), value); }
        }

        /// <summary>
        /// True while the product may be edited: the program's editors change a product's code
        /// structure only then.
        /// </summary>
        public bool IsEditEnabled { get; set; } = true;

        /// <summary>
        /// True for a product of rectangular ducts: its qmodel has a width (B) and a height (H).
        /// </summary>
        public bool IsRectangleDuct
        {
            get
            {
                List<string> names = QmodelParameterNames();
                return (names.Contains("B") && names.Contains("H")) || (names.Contains("B1") && names.Contains("H1"));
            }
        }

        /// <summary>
        /// True for a product of round ducts: its qmodel has a diameter (D) and no width and
        /// height.
        /// </summary>
        public bool IsRoundDuct
        {
            get
            {
                List<string> names = QmodelParameterNames();
                return (names.Contains("D") || names.Contains("D1")) && !IsRectangleDuct;
            }
        }

        /// <summary>
        /// The sizing modes the class allows, the default first: 2 gives every variant its own
        /// size, 3 to 5 take sizes from a code structure (5 and 3 rectangles, 4 cylinders).
        /// </summary>
        protected virtual short[] SizingModes
        {
            get { return new short[] { 2 }; }
        }

        /// <summary>
        /// The oldest application version the product may be used in: administrators may still
        /// export for 16.2, other users for 17.3 on.
        /// </summary>
        protected string MinimumApplicationVersion
        {
            get { return IsAdminRights ? "162" : "173"; }
        }

        /// <summary>
        /// The first shape code of the Shape attribute, which some classes keep their device
        /// type in; 0 when there is none. Setting it makes it the only shape code.
        /// </summary>
        protected short ShapeCode
        {
            get { return GetAttributeValue<List<short>>(CommonUtils.GetName(new { QbaseInternalAttributeID.Shape }))?.FirstOrDefault() ?? 0; }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.Shape }), new List<short> { value }); }
        }

        /// <summary>
        /// The product's qmodel parameters are the defaults of its variants' ones.
        /// </summary>
        internal string QmodelParamsText
        {
            get { return QmodelParams.GetQmodelParams(this)?.GetValue<string>(); }
        }

        #endregion

        #region Sizing mode

        /// <summary>
        /// The sizing mode; -1 when the product has none. The attribute is QMODEL_SIZING_MODE;
        /// code-structure classes name it SizingMode (see ProductClasses.AttributeAliases).
        /// </summary>
        public short GetSizingMode()
        {
            TryGetAttribute(CommonUtils.GetName(new { ProductQmodelAttrConstants.QMODEL_SIZING_MODE }), out ProductAttribute attribute);
            return attribute?.Value == null ? (short)-1 : attribute.GetValue<short>();
        }

        /// <summary>
        /// Brings the sizing mode in line with the class: a mode the class doesn't allow becomes
        /// the class's default.
        /// </summary>
        public virtual void SetSizingMode()
        {
            if (!SizingModes.Contains(GetSizingMode()))
            {
                WriteSizingMode(SizingModes[0]);
            }
        }

        /// <summary>
        /// Converts the product to sizing mode 2 (a variant per size) and saves it with its
        /// variants; the product is then read again from the class.
        /// </summary>
        public void ConvertToSizingMode2(uint classId, QbaseController qbaseController)
        {
            WriteSizingMode(2);
            qbaseController.SaveProduct(this, true, true);
            qbaseController.ReadProduct(classId, ID, this, true);
        }

        private void WriteSizingMode(short mode)
        {
            SetAttributeValue(CommonUtils.GetName(new { ProductQmodelAttrConstants.QMODEL_SIZING_MODE }), mode);
        }

        public bool IsSModeTwo()
        {
            return GetSizingMode() == 2;
        }

        public bool IsNotSModeTwo()
        {
            return !IsSModeTwo();
        }

        public bool IsSizingMode3()
        {
            return GetSizingMode() == 3;
        }

        public bool IsSizingMode4()
        {
            return GetSizingMode() == 4;
        }

        public bool IsSizingMode5()
        {
            return GetSizingMode() == 5;
        }

        public bool IsSizingMode3Or4Or5()
        {
            return IsSizingMode3() || IsSizingMode4() || IsSizingMode5();
        }

        #endregion

        #region Hooks

        /// <summary>
        /// Set-up when a product is made in its class, new or copied from another class: the
        /// sizing mode and the exclude value are brought in line with the class.
        /// </summary>
        public virtual void ProductSpecificInitializationOnCreate(bool isNewProduct, QbaseController qbaseController)
        {
            SetSizingMode();
            HandleExcludeApplication(string.Empty);
        }

        /// <summary>
        /// Sets what is derived from the stored attributes after a read: the exclude value, the
        /// dimensions (which a product edited as one variant shows), and the same for each variant.
        /// </summary>
        public virtual void ProductUpdateAfterRead(uint classId, QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            ClassID = classId;
            ExcludeApplication = GetAttributeValue<string>(CommonUtils.GetName(new { ProductGeneralAttrConstants.EXCLUDE_APPLICATION }));
            UpdateDimensionsFromQmodelParams(isCreateMissingQmodelParams);
            Variants.ForEach(variant => variant.VariantUpdateAfterRead());
        }

        /// <summary>
        /// Brings the attributes up to date before a save; with andUpdateMainAttributes true the
        /// version id becomes today's date.
        /// </summary>
        public virtual void ProductUpdateBeforeSave(bool andUpdateMainAttributes = true)
        {
            if (andUpdateMainAttributes)
            {
                GetAttribute((short)QbaseInternalAttributeID.VersionID)?.SetValue(DateTime.Today.ToString("yyyy.MM.dd"));
            }
        }

        /// <summary>
        /// Sets which applications must not use the product. Without an application string the
        /// product is kept from the applications older than <see cref="MinimumApplicationVersion"/>;
        /// a database of a generic or standard manufacturer also keeps it from the cloud (CLOUD,
        /// CRV). The result goes into ExcludeApplication and the EXCLUDE_APPLICATION attribute.
        /// </summary>
        public virtual void HandleExcludeApplication(string applicationString = "")
        {
            if (string.IsNullOrEmpty(applicationString))
            {
                applicationString = "MC" + MinimumApplicationVersion + ",MRV" + MinimumApplicationVersion;
            }
            List<string> applications = applicationString.Split(',').ToList();
            if (CommonUtils.IsGenericOrStandard(QbaseController.Current?.Manufacturer))
            {
                applications.AddRange(new[] { "CLOUD", "CRV" }.Where(cloud => !applications.Contains(cloud)));
            }
            ExcludeApplication = string.Join(",", applications);
            SetAttributeValue(CommonUtils.GetName(new { ProductGeneralAttrConstants.EXCLUDE_APPLICATION }), ExcludeApplication);
        }

        #endregion

        #region Qmodel parameters

        /// <summary>
        /// Sets the qmodel calculation parameters of the variant (of every variant when null) from
        /// the product's qmodel: the product's parameters with the variant's own values.
        /// </summary>
        public void SetQModelParams(Variant variant)
        {
            string name = CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS });
            foreach (Variant target in variant == null ? Variants : new List<Variant> { variant })
            {
                ProductAttribute attribute = target.AddAttribute((short)VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS, typeof(string), name, null);
                attribute.SetValue(QmodelParams.Format(QmodelParams.Merge(QmodelParamsText, attribute.GetValue<string>())));
            }
        }

        /// <summary>
        /// The qmodel dimensions (without descriptions) for a model: the parameters of the
        /// directory attribute with the values of the dimensions text ("NAME=VALUE;...") put in.
        /// </summary>
        public List<Dimension> UpdateDimensionsWithoutDescs(ProductAttribute directoryAttribute, string dimensions)
        {
            return QmodelParams.Merge(directoryAttribute?.GetValue<string>(), dimensions)
                .Select(pair => new Dimension { Name = pair.Key, Value = pair.Value, OriginalValue = pair.Value })
                .ToList();
        }

        /// <summary>
        /// The names the product gives its qmodel's connectors: each entry of the qmodel
        /// parameter mapping whose key is a connection id gives that connector the mapped
        /// parameter's name and the description of the dimension of that name.
        /// </summary>
        public void GetMappedParameterNamesOfQmdConnectors(ref Dictionary<int, (string name, string description)> mappedConnectors)
        {
            foreach (KeyValuePair<string, string> pair in QmodelParams.Parse(GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrQMDParamsMapping }))))
            {
                if (int.TryParse(pair.Key, out int connectionId))
                {
                    string description = Dimensions.FirstOrDefault(d => d.Name == pair.Value)?.Description ?? string.Empty;
                    mappedConnectors[connectionId] = (pair.Value, description);
                }
            }
        }

        /// <summary>
        /// True for a product of another manufacturer's catalogue that has no qmodel of its own
        /// (no render id): its connectors are described by data only.
        /// </summary>
        public bool IsThirdPartyProduct()
        {
            return string.IsNullOrEmpty(GetAttributeValue<string>(CommonUtils.GetName(new { HVAC_PARAMETER.QMODEL_RENDER_ID })));
        }

        /// <summary>
        /// The names of the product's qmodel parameters.
        /// </summary>
        protected List<string> QmodelParameterNames()
        {
            return QmodelParams.Parse(QmodelParamsText).Select(pair => pair.Key).ToList();
        }

        #endregion

        #region Validation and copies

        /// <summary>
        /// Validates the product and, with includeVariants true, each variant.
        /// </summary>
        public virtual bool Validate(bool includeVariants)
        {
            return Validate() && (!includeVariants || Variants.All(variant => variant.Validate()));
        }

        /// <summary>
        /// A copy of the product with its variants, of the same class or of cloneClassID, with new
        /// ids (so it can be created beside the original); the attributes of the datasets listed
        /// are left out, and selectedAttributes (when given) replace the copied values.
        /// </summary>
        public virtual Product? Clone(Dictionary<string, ProductAttribute>? selectedAttributes = null, uint? cloneClassID = null, List<Dataset>? selectedDatasets = null)
        {
            return Clone<Product>(selectedAttributes, cloneClassID, selectedDatasets);
        }

        /// <summary>
        /// As <see cref="Clone"/>; a copy within the class is a T, one into another class is of
        /// the type the factory gives that class.
        /// </summary>
        public virtual Product? Clone<T>(Dictionary<string, ProductAttribute>? selectedAttributes = null, uint? cloneClassID = null, List<Dataset>? selectedDatasets = null) where T : Product, new()
        {
            uint classId = cloneClassID ?? ClassID;
            Product clone = new ProductFactory().GetProductTemplate(classId, classId == ClassID && typeof(T) != typeof(Product) ? new T() : null);
            clone.ID = Guid.NewGuid().ToString("N").Substring(0, 30);
            clone.Name = Name;
            clone.IsAdminRights = IsAdminRights;
            clone.ExcludeApplication = ExcludeApplication;
            CopyContentTo(clone, selectedAttributes, selectedDatasets);
            foreach (Variant variant in Variants)
            {
                Variant variantClone = variant.Clone(null, classId, selectedDatasets, true);
                variantClone.Parent = clone;
                clone.Variants.Add(variantClone);
            }
            return clone;
        }

        #endregion
    }
}
