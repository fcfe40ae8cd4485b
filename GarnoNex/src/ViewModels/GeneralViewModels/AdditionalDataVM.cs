using GarnoNex.Utils;
using GarnoNex.Views.GeneralViews;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// View model of the additional-data dialog of a product or a variant: the element's
    /// properties, each a localized text, and the property types still available for it. The
    /// properties are kept in the element's attribute AdditionalData as JSON. Save writes them;
    /// for a product, Publish then hands them down to its variants, where they show as held at
    /// product level until a variant's own text replaces them.
    /// </summary>
    public class AdditionalDataVM : BaseVM
    {
        #region Fields
        /// <summary>
        /// The id and name of the attribute that holds an element's additional data.
        /// </summary>
        public const short AdditionalDataAttributeId = 8700;
        public const string AdditionalDataAttributeName = "AdditionalData";

        private readonly MainVM mainVM;
        private readonly BaseElement element;
        private string savedData;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Reads the element's properties and the property types of the catalogue
        /// ProductProperties.xml in the program's data folder (elements Property with the
        /// attributes Type, a Guid, and Name).
        /// </summary>
        public AdditionalDataVM(MainVM mainVM, BaseElement element)
        {
            this.mainVM = mainVM;
            this.element = element;
            BaseElement storedElement = ReadStoredElement(element);
            ProductAttribute data = element.AddAttribute(AdditionalDataAttributeId, typeof(string), AdditionalDataAttributeName, null);
            data.SetValue(storedElement.Attributes[AdditionalDataAttributeName].Value);
            data.SetOriginalValue<object>();
            List<StoredProperty> properties = ReadProperties(storedElement);
            savedData = JsonConvert.SerializeObject(properties);

            ProductPropertyVMs = new ObservableCollection<ProductPropertyVM>(properties.Select(CreatePropertyVM));
            AvailablePropertyVMs = new ObservableCollection<ProductPropertyVM>(ReadCatalogue()
                .Where(type => ProductPropertyVMs.All(p => p.PropertyType != type.Key))
                .Select(type => CreatePropertyVM(new StoredProperty { Type = type.Key, Name = type.Value })));

            LocalizeProperty = new CRelayCommand(param => LocalizePropertyCmdExecute());
            SavePropertyChanges = new CRelayCommand(param => SavePropertyChangesCmdExecute());
            PublishPropertyChanges = new CRelayCommand(param => PublishPropertyChangesCmdExecute());
            Close = new CRelayCommand(param => CloseCmdExecute((Window)param));
            CheckIfButtonsEnabled();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// True for a product's data, false for a variant's.
        /// </summary>
        public bool IsProduct => element is Product;

        /// <summary>
        /// The element's properties.
        /// </summary>
        public ObservableCollection<ProductPropertyVM> ProductPropertyVMs { get; }

        /// <summary>
        /// The property types of the catalogue that the element doesn't have.
        /// </summary>
        public ObservableCollection<ProductPropertyVM> AvailablePropertyVMs { get; }

        public ProductPropertyVM SelectedProductPropertyVM
        {
            get => PropertyValue(() => SelectedProductPropertyVM);
            set => SetPropertyValue(() => SelectedProductPropertyVM, value);
        }

        /// <summary>
        /// True when the properties differ from the saved ones.
        /// </summary>
        public bool IsModified
        {
            get => PropertyValue(() => IsModified);
            set => SetPropertyValue(() => IsModified, value);
        }

        /// <summary>
        /// True when a product's saved properties haven't been handed down to its variants yet.
        /// </summary>
        public bool IsUnpublished
        {
            get => PropertyValue(() => IsUnpublished);
            set => SetPropertyValue(() => IsUnpublished, value);
        }

        public bool IsLocalizeEnabled
        {
            get => PropertyValue(() => IsLocalizeEnabled);
            set => SetPropertyValue(() => IsLocalizeEnabled, value);
        }

        public bool IsSaveEnabled
        {
            get => PropertyValue(() => IsSaveEnabled);
            set => SetPropertyValue(() => IsSaveEnabled, value);
        }

        public bool IsPublishEnabled
        {
            get => PropertyValue(() => IsPublishEnabled);
            set => SetPropertyValue(() => IsPublishEnabled, value);
        }

        public CRelayCommand LocalizeProperty { get; }

        public CRelayCommand SavePropertyChanges { get; }

        public CRelayCommand PublishPropertyChanges { get; }

        /// <summary>
        /// Closes the dialog passed as parameter, asking first about unsaved or unpublished
        /// changes.
        /// </summary>
        public CRelayCommand Close { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Gives the element the properties, with empty texts.
        /// </summary>
        public void MovePropertiesToProduct(List<ProductPropertyVM> propertyVMs)
        {
            foreach (ProductPropertyVM propertyVM in propertyVMs.Where(AvailablePropertyVMs.Contains).ToList())
            {
                AvailablePropertyVMs.Remove(propertyVM);
                ProductPropertyVMs.Add(propertyVM);
            }
            CheckPropertyChanges();
        }

        /// <summary>
        /// Takes the properties from the element. A variant keeps the properties its product
        /// hands down.
        /// </summary>
        public void RemovePropertiesFromProduct(List<ProductPropertyVM> propertyVMs)
        {
            foreach (ProductPropertyVM propertyVM in propertyVMs.Where(ProductPropertyVMs.Contains).ToList())
            {
                if (!IsProduct && propertyVM.LocalizedDescriptions.Any(d => d.IsAtProductLevel))
                {
                    continue;
                }
                ProductPropertyVMs.Remove(propertyVM);
                propertyVM.LocalizedDescriptions.ForEach(d => d.Description = string.Empty);
                propertyVM.DoNotifications();
                AvailablePropertyVMs.Add(propertyVM);
            }
            CheckPropertyChanges();
        }

        /// <summary>
        /// Compares the properties with the saved ones.
        /// </summary>
        public void CheckPropertyChanges()
        {
            IsModified = Serialize(ProductPropertyVMs) != savedData;
            CheckIfButtonsEnabled();
        }

        public void CheckIfButtonsEnabled()
        {
            IsLocalizeEnabled = SelectedProductPropertyVM != null;
            IsSaveEnabled = IsModified;
            IsPublishEnabled = IsProduct && (IsModified || IsUnpublished);
        }

        /// <summary>
        /// Shows the texts of the selected property in every language; Cancel restores them.
        /// </summary>
        private void LocalizePropertyCmdExecute()
        {
            ProductPropertyVM propertyVM = SelectedProductPropertyVM;
            if (propertyVM == null)
            {
                return;
            }

            List<string> texts = propertyVM.LocalizedDescriptions.Select(d => d.Description).ToList();
            ProductPropertyDescriptionsV descriptionsV = new ProductPropertyDescriptionsV(this);
            mainVM.PositionDialog(descriptionsV);
            if (descriptionsV.ShowDialog() != true)
            {
                for (int i = 0; i < texts.Count; i++)
                {
                    propertyVM.LocalizedDescriptions[i].Description = texts[i];
                }
                propertyVM.SetLocalizedDescriptionVMs();
            }
            propertyVM.DoNotifications();
            CheckPropertyChanges();
        }

        /// <summary>
        /// Writes the properties to the element in the database.
        /// </summary>
        private void SavePropertyChangesCmdExecute()
        {
            // A variant's text that differs from the one handed down is its own from now on.
            if (!IsProduct)
            {
                List<StoredProperty> saved = JsonConvert.DeserializeObject<List<StoredProperty>>(savedData);
                foreach (ProductPropertyVM propertyVM in ProductPropertyVMs)
                {
                    foreach (LocalizedDescription description in propertyVM.LocalizedDescriptions.Where(d => d.IsAtProductLevel))
                    {
                        string handedDown = saved.FirstOrDefault(p => p.Type == propertyVM.PropertyType)?.Descriptions
                            .FirstOrDefault(d => d.LanguageCodeShort == description.LanguageCodeShort)?.Description;
                        description.IsAtProductLevel = description.Description == handedDown;
                    }
                    propertyVM.SetLocalizedDescriptionVMs();
                    propertyVM.DoNotifications();
                }
            }

            string data = Serialize(ProductPropertyVMs);
            element.Attributes[AdditionalDataAttributeName].SetValue(data);
            mainVM.QbController.SaveAttribute(element, new List<string> { AdditionalDataAttributeName });
            savedData = data;
            IsUnpublished = IsProduct;
            CheckPropertyChanges();
        }

        /// <summary>
        /// Saves the product's properties and hands them down to every variant, stored and loaded:
        /// a variant's own text stays, an empty one gets the product's text, marked as held at
        /// product level, and properties the product no longer has leave the variants unless they
        /// have own texts.
        /// </summary>
        private void PublishPropertyChangesCmdExecute()
        {
            if (!IsProduct)
            {
                return;
            }
            if (IsModified)
            {
                SavePropertyChangesCmdExecute();
            }

            List<StoredProperty> productProperties = JsonConvert.DeserializeObject<List<StoredProperty>>(savedData);
            foreach (Variant lightVariant in ((Product)ReadStoredElement(element)).Variants)
            {
                Variant variant = (Variant)ReadStoredElement(lightVariant);
                List<StoredProperty> variantProperties = ReadProperties(variant);
                List<StoredProperty> published = new List<StoredProperty>();
                foreach (StoredProperty productProperty in productProperties)
                {
                    StoredProperty own = variantProperties.FirstOrDefault(p => p.Type == productProperty.Type);
                    published.Add(new StoredProperty
                    {
                        Type = productProperty.Type,
                        Name = productProperty.Name,
                        Descriptions = productProperty.Descriptions.Select(d =>
                        {
                            LocalizedDescription ownText = own?.Descriptions.FirstOrDefault(o => o.LanguageCodeShort == d.LanguageCodeShort && !o.IsAtProductLevel && !string.IsNullOrEmpty(o.Description));
                            return ownText ?? new LocalizedDescription { LanguageCodeShort = d.LanguageCodeShort, Language = d.Language, Description = d.Description, IsAtProductLevel = true };
                        }).ToList()
                    });
                }
                published.AddRange(variantProperties.Where(p => published.All(q => q.Type != p.Type)
                    && p.Descriptions.Any(d => !d.IsAtProductLevel && !string.IsNullOrEmpty(d.Description))));

                variant.Attributes[AdditionalDataAttributeName].SetValue(JsonConvert.SerializeObject(published));
                mainVM.QbController.SaveAttribute(variant, new List<string> { AdditionalDataAttributeName });

                // The variant loaded with the product takes the published value too, so the
                // product's next save doesn't write an older one back.
                Variant loadedVariant = ((Product)element).Variants.FirstOrDefault(v => v.ID == variant.ID);
                if (loadedVariant != null)
                {
                    ProductAttribute loadedData = loadedVariant.AddAttribute(AdditionalDataAttributeId, typeof(string), AdditionalDataAttributeName, null);
                    loadedData.SetValue(variant.Attributes[AdditionalDataAttributeName].Value);
                    loadedData.SetOriginalValue<object>();
                }
            }

            IsUnpublished = false;
            CheckIfButtonsEnabled();
        }

        /// <summary>
        /// Unsaved changes are saved when the user agrees. A product with unpublished changes is
        /// published (PUBLISH) or the dialog stays open (CONTINUE).
        /// </summary>
        private void CloseCmdExecute(Window dialog)
        {
            if (IsModified)
            {
                ConfirmRemoveDialogV saveDialog = new ConfirmRemoveDialogV(ConfirmQuestion.SAVE_ADDITIONAL_DATA_CHANGES, true);
                mainVM.PositionDialog(saveDialog);
                if (saveDialog.ShowDialog() == true)
                {
                    SavePropertyChangesCmdExecute();
                }
            }

            if (IsProduct && IsUnpublished)
            {
                ConfirmRemoveDialogV publishDialog = new ConfirmRemoveDialogV(ConfirmQuestion.SAVE_OR_CONTINUE_ADDITIONAL_DATA_CHANGES, true);
                mainVM.PositionDialog(publishDialog);
                if (publishDialog.ShowDialog() != true)
                {
                    return;
                }
                PublishPropertyChangesCmdExecute();
            }

            dialog.Close();
        }

        private ProductPropertyVM CreatePropertyVM(StoredProperty property)
        {
            ProductPropertyVM propertyVM = new ProductPropertyVM(property.Type, property.Name, mainVM, this)
            {
                LocalizedDescriptions = element.LocalizedDescriptions.Select(language =>
                {
                    LocalizedDescription stored = property.Descriptions.FirstOrDefault(d => d.LanguageCodeShort == language.LanguageCodeShort);
                    return new LocalizedDescription
                    {
                        LanguageCodeShort = language.LanguageCodeShort,
                        Language = language.Language,
                        Description = stored?.Description ?? string.Empty,
                        IsAtProductLevel = stored?.IsAtProductLevel ?? false
                    };
                }).ToList(),
                LocalizedDescriptionVMs = new ObservableCollection<LocalizedDescriptionVM>()
            };
            propertyVM.SetLocalizedDescriptionVMs();
            return propertyVM;
        }

        private static string Serialize(IEnumerable<ProductPropertyVM> propertyVMs)
        {
            return JsonConvert.SerializeObject(propertyVMs.Select(p => new StoredProperty
            {
                Type = p.PropertyType,
                Name = p.Name,
                Descriptions = p.LocalizedDescriptions
            }).ToList());
        }

        /// <summary>
        /// Reads the element as stored, with its additional data, into a new template, so the
        /// element itself keeps the values being edited. A product comes with its variants' ids
        /// and names.
        /// </summary>
        private BaseElement ReadStoredElement(BaseElement storedElement)
        {
            if (storedElement is Variant variant)
            {
                Variant storedVariant = new VariantFactory().GetVariantTemplate(variant.ClassID, variant.Parent);
                storedVariant.AddAttribute(AdditionalDataAttributeId, typeof(string), AdditionalDataAttributeName, null);
                mainVM.QbController.ReadVariant(variant.ClassID, variant.ID, storedVariant);
                return storedVariant;
            }

            Product storedProduct = new ProductFactory().GetProductTemplate(storedElement.ClassID);
            storedProduct.AddAttribute(AdditionalDataAttributeId, typeof(string), AdditionalDataAttributeName, null);
            mainVM.QbController.ReadProductWithLightVariants(storedElement.ClassID, storedElement.ID, storedProduct);
            return storedProduct;
        }

        private static List<StoredProperty> ReadProperties(BaseElement storedElement)
        {
            string data = (string)storedElement.Attributes[AdditionalDataAttributeName].Value;
            return string.IsNullOrEmpty(data) ? new List<StoredProperty>() : JsonConvert.DeserializeObject<List<StoredProperty>>(data);
        }

        /// <summary>
        /// The property types of the catalogue by their Guid; none when there is no catalogue.
        /// </summary>
        private static Dictionary<Guid, string> ReadCatalogue()
        {
            string path = Path.Combine(App.PluginDataFolder, "ProductProperties.xml");
            if (!File.Exists(path))
            {
                return new Dictionary<Guid, string>();
            }
            return XDocument.Load(path).Descendants("Property")
                .GroupBy(p => Guid.Parse((string)p.Attribute("Type")))
                .ToDictionary(g => g.Key, g => (string)g.First().Attribute("Name"));
        }
        #endregion Methods

        #region Stored data
        /// <summary>
        /// A property as stored in AdditionalData.
        /// </summary>
        private class StoredProperty
        {
            public Guid Type { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// The property's texts; IsAtProductLevel marks a variant's text handed down from its
            /// product.
            /// </summary>
            public List<LocalizedDescription> Descriptions { get; set; } = new List<LocalizedDescription>();
        }
        #endregion Stored data
    }
}
