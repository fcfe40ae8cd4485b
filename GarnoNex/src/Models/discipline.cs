/*
 * Models a three-level product catalog: a Discipline holds Categories, and each Category holds
 * ProductClasses. All three expose a short text and a counted label through ICatalogLayer. A
 * ProductClass counts the product IDs of its own Qbase class through QbaseController.Current,
 * while Category and Discipline sum those counts over every class beneath them. Reading a parent's
 * counted label also raises a ShortTextWithCount change notification on each direct child, so
 * bound views re-read the child labels and the refresh moves down the tree. Selecting a
 * ProductClass makes it the CurrentClass of its MainVM.
 */
using GarnoNex.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Media.Imaging;
using MCDatabaseController.QbaseHandlers;
using System.Windows;
using MoreLinq;

namespace GarnoNex.Models
{
    public class Category : BaseVM, ICatalogLayer
    {
        public Category(string code, string shortText)
        {
            Code = code;
            ShortText = shortText;
            Classes = new List<ProductClass>();
            Descriptions = new List<Discipline>();
        }

        [XmlAttribute]
        public string Code
        {
            get; set;
        }

        public string ShortText { get; set; }

        /// <summary>
        /// Sums the product IDs of every child class; for example, classes holding 3 and 5 products
        /// with ShortText "Pumps" give "Pumps (8)". When QbaseController.Current is null, the count
        /// stays 0 and the label ends in " (0)".
        /// </summary>
        public string ShortTextWithCount
        {
            get
            {
                int productCount = 0;
                if (QbaseController.Current != null)
                {
                    MCDatabaseController.Utils.CommonUtils.ForEach(Classes.Select(x => x.QbaseClass), x => productCount += QbaseController.Current.ReadAllIDs(QbaseClass: x, objTypeProdDatabase: QbaseObjectType.Product).Count);
                }
                // Runs even without a controller, so each child class is told to refresh its label
                // whenever this label is read.
                Classes.ForEach(x => x.NotifyProductCount());
                return ShortText + string.Format(" ({0})", productCount);
            }
        }


        [XmlElement(ElementName = "Description", IsNullable = false)]
        public List<Discipline> Descriptions { get; set; }
        public List<ProductClass> Classes { get; set; }
        public bool IsEnabled { get; set; }
        public MainVM MainVM => MainVM.Instance;
        public override bool Equals(object obj)
        {
            return obj is Discipline val ? val.Code == Code : base.Equals(obj);
        }

        /// <summary>
        /// Raises the change notification that makes bindings re-read ShortTextWithCount, which
        /// recounts products from the database.
        /// </summary>
        public void NotifyProductCount()
        {
            NotifyPropertyChanged("ShortTextWithCount");
        }

        public override int GetHashCode() => base.GetHashCode() ^ Classes.GetHashCode() ^ Code.GetHashCode() ^ Descriptions.GetHashCode() ^ IsEnabled.GetHashCode() ^ ShortText.GetHashCode();
    }

    public class Discipline : BaseVM, ICatalogLayer
    {
        public Discipline(string code, string shortText)
        {
            Code = code;
            ShortText = shortText;
            Categories = new List<Category>();
            Descriptions = new List<Discipline>();
        }

        [XmlAttribute]
        public string Code
        {
            get; set;
        }

        public string ShortText { get; set; }

        public string ShortTextWithCount
        {
            get
            {
                // Flattens the classes of all categories before counting; for example, classes
                // holding 2, 4 and 1 products give " (7)". The count is 0 when no controller is
                // current.
                int productCount = 0;
                if (QbaseController.Current != null)
                {
                    Categories.SelectMany(z => z.Classes).Select(y => y.QbaseClass).ForEach(x => productCount += QbaseController.Current.ReadAllIDs(QbaseClass: x, objTypeProdDatabase: QbaseObjectType.Product).Count);
                }
                // Tells each category to refresh. When a category's label is re-read, it in turn
                // notifies its own classes.
                Categories.ForEach(x => x.NotifyProductCount());
                return ShortText + string.Format(" ({0})", productCount);
            }
        }


        [XmlElement(ElementName = "Description", IsNullable = false)]
        public List<Discipline> Descriptions { get; set; }
        public List<Category> Categories { get; set; }
        public bool IsEnabled { get; set; }
        public MainVM MainVM => MainVM.Instance;
        /// <summary>
        /// Two disciplines are equal when their Code strings match; any other object falls back to
        /// the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Discipline val ? val.Code == Code : base.Equals(obj);
        }

        public void NotifyProductCount()
        {
            NotifyPropertyChanged("ShortTextWithCount");
        }

        public override int GetHashCode() => base.GetHashCode() ^ Categories.GetHashCode() ^ Code.GetHashCode() ^ Descriptions.GetHashCode() ^ IsEnabled.GetHashCode() ^ ShortText.GetHashCode();
    }



    public class ProductClass : BaseVM, ICatalogLayer
    {
        /// <summary>
        /// mainVM must be non-null because IsTest is read here. In test mode no image is loaded, so
        /// Image stays null.
        /// </summary>
        public ProductClass(MainVM mainVM, uint qbaseClass, string shortText)
        {
            this.mainVM = mainVM;
            QbaseClass = qbaseClass;
            ShortText = shortText;

            if (!mainVM.IsTest)
            {
                SetImageAccordingToFileName("belvilix.gif");
            }
        }

        /// <summary>
        /// Takes the given image as is and never reads mainVM, so the image does not depend on test
        /// mode.
        /// </summary>
        public ProductClass(MainVM mainVM, uint qbaseClass, string shortText, BitmapImage image)
        {
            this.mainVM = mainVM;
            QbaseClass = qbaseClass;
            ShortText = shortText;
            Image = image;
        }

        /// <summary>
        /// Loads the named image whatever IsTest says.
        /// </summary>
        public ProductClass(MainVM mainVM, uint qbaseClass, string shortText, string imageFileName)
        {
            this.mainVM = mainVM;
            QbaseClass = qbaseClass;
            ShortText = shortText;
            SetImageAccordingToFileName(imageFileName);
        }

        public BitmapImage Image { get; set; }

        public string ShortText { get; set; }

        public string ShortTextWithCount
        {
            get
            {
                int productCount = 0;
                if (QbaseController.Current != null)
                {
                    // Counts only this class's own products and, unlike the parent layers,
                    // notifies nothing further down.
                    productCount = QbaseController.Current.ReadAllIDs(QbaseClass: QbaseClass, objTypeProdDatabase: QbaseObjectType.Product).Count;
                }
                return ShortText + string.Format(" ({0})", productCount);
            }
        }

        public uint QbaseClass { get; set; }


        private MainVM mainVM;

        public MainVM MainVM
        {
            get { return mainVM; }
            set { mainVM = value; }
        }

        public bool IsSelected
        {
            get { return PropertyValue(() => IsSelected); }
            // Setting true makes this the current class, skipping the assignment if it already is.
            // Setting false leaves CurrentClass unchanged.
            set
            {
                SetPropertyValue(() => IsSelected, value);

                if (value && mainVM.CurrentClass != this)
                {
                    mainVM.CurrentClass = this;
                }
            }
        }

        /// <summary>
        /// Always returns 0 after making this class current.
        /// </summary>
        public int SetThisClassToCurrent()
        {
            mainVM.CurrentClass = this;

            return 0;
        }

        public void NotifyProductCount()
        {
            NotifyPropertyChanged("ShortTextWithCount");
        }

        /// <summary>
        /// Points a pack URI at the named file in the application's Images resources. UriSource
        /// must be set between BeginInit and EndInit for BitmapImage to accept it.
        /// </summary>
        private void SetImageAccordingToFileName(string fileName)
        {
            BitmapImage logo = new BitmapImage();
            logo.BeginInit();
            logo.UriSource = new Uri($"pack://application:,,,/Images/{fileName}");
            logo.EndInit();
            Image = logo;
        }
    }
}
