/*
 * Represents one named product property in a tree of properties, with its text kept per language
 * in LocalizedDescriptions. Value and IsAtProductLevel read the entry whose Language matches the
 * main view model's selected description language. Because of that, a language switch needs
 * DoNotifications to refresh bindings. Writing Value edits that entry in place and asks
 * AdditionalDataVm to recheck property changes. Children holds nested properties, and
 * LocalizedDescriptionVMs wraps each description for editing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using MCDatabaseController.Models;
using MCDatabaseController.Enums;
using MCDatabaseController.Models.Variants;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class ProductPropertyVM : BaseVM
    {
        /// <summary>
        /// Created once in the constructor and readonly, so bindings to Children keep the same
        /// collection and only its contents change.
        /// </summary>
        private readonly ObservableCollection<ProductPropertyVM> children;
        private readonly Guid propertyType;
        private MainVM mainVM;
        private ObservableCollection<LocalizedDescriptionVM> localizedDescriptionVMs;
        private List<LocalizedDescription> originalLocalizedDescriptions;

        /// <summary>
        /// LocalizedDescriptions and LocalizedDescriptionVMs are not set here. They must be
        /// assigned before Value, IsAtProductLevel or SetLocalizedDescriptionVMs are used.
        /// </summary>
        public ProductPropertyVM(Guid propertyType, string name, MainVM mainVm, AdditionalDataVM additionalDataVm)
        {
            this.mainVM = mainVm;
            this.propertyType = propertyType;
            AdditionalDataVm = additionalDataVm;
            Name = name;
            children = new ObservableCollection<ProductPropertyVM>();
        }

        public AdditionalDataVM AdditionalDataVm
        {
            get { return PropertyValue(() => AdditionalDataVm); }
            set { SetPropertyValue(() => AdditionalDataVm, value); }
        }

        public Guid PropertyType
        {
            get { return propertyType; }
        }

        public ObservableCollection<LocalizedDescriptionVM> LocalizedDescriptionVMs
        {
            get { return localizedDescriptionVMs; }
            set
            {
                localizedDescriptionVMs = value;
                NotifyPropertyChanged("LocalizedDescriptionVMs");
            }
        }

        /// <summary>
        /// Live descriptions that Value reads and writes. If several share a language, only the
        /// first one is used.
        /// </summary>
        public List<LocalizedDescription> LocalizedDescriptions { get; set; }

        public List<LocalizedDescription> OriginalLocalizedDescriptions
        {
            get { return originalLocalizedDescriptions; }
            set { originalLocalizedDescriptions = value; }
        }

        public string Name
        {
            get { return PropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value); }
        }

        public string Value
        {
            get
            {
                string value = LocalizedDescriptions.FirstOrDefault(d => d.Language.Equals(mainVM.SelectedDescriptionLanguage))?.Description;
                // A missing entry or a null description becomes an empty string, so the getter
                // never returns null.
                if (value == null || value.Equals(string.Empty))
                {
                    value = string.Empty;
                }
                return value;
            }
            set
            {
                // If there is no entry for the selected language, the assignment is dropped and no
                // entry is created.
                var localizedDescription = LocalizedDescriptions.FirstOrDefault(d => d.Language.Equals(mainVM.SelectedDescriptionLanguage));
                if (localizedDescription != null)
                {
                    localizedDescription.Description = value;
                    AdditionalDataVm.CheckPropertyChanges();
                    // IsAtProductLevel is renotified because its marker is read from the same
                    // entry that was just edited.
                    NotifyPropertyChanged("IsAtProductLevel");
                }
            }
        }

        public string IsAtProductLevel
        {
            get
            {
                var isAtProductLevel = string.Empty;
                var value = LocalizedDescriptions.FirstOrDefault(d => d.Language.Equals(mainVM.SelectedDescriptionLanguage))?.IsAtProductLevel;
                // A null or false flag gives an empty string; only true gives "*".
                if (value != null && value.Value)
                {
                    isAtProductLevel = "*";
                }
                return isAtProductLevel;
            }
        }

        public bool IsProduct
        {
            get { return AdditionalDataVm.IsProduct; }
        }

        public ObservableCollection<ProductPropertyVM> Children
        {
            get { return children; }
        }

        /// <summary>
        /// True only when at least one child exists.
        /// </summary>
        public bool IsChildProperties { get { return children?.Count > 0; } }

        public bool AllowDrop
        {
            get { return PropertyValue(() => AllowDrop); }
            set { SetPropertyValue(() => AllowDrop, value); }
        }

        /// <summary>
        /// Call after the selected description language changes, since both properties are computed
        /// from it.
        /// </summary>
        public void DoNotifications()
        {
            NotifyPropertyChanged("Value");
            NotifyPropertyChanged("IsAtProductLevel");
        }

        public void NotifyAllowDrop()
        {
            NotifyPropertyChanged("AllowDrop");
        }

        /// <summary>
        /// Rebuilds the wrappers, in LocalizedDescriptions order, inside the existing collection,
        /// which must already be assigned. The final notification also refreshes views bound to the
        /// collection property.
        /// </summary>
        public void SetLocalizedDescriptionVMs()
        {
            localizedDescriptionVMs.Clear();
            foreach (var localizedDescription in LocalizedDescriptions)
            {
                var ldVM = new LocalizedDescriptionVM(localizedDescription, AdditionalDataVm);
                localizedDescriptionVMs.Add(ldVM);
            }
            NotifyPropertyChanged("LocalizedDescriptionVMs");
        }
    }
}
