/*
 * Chooses the WPF data template for each SelectableDataset in an export list. The three accessory
 * datasets get the descriptions template, and every other dataset gets the plain dataset template.
 * Both are looked up as resources from the container element.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Utils.TemplateSelectors
{
    public class ExportItemTemplateSelector: DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            FrameworkElement element = container as FrameworkElement;

            // Any other item, or a container that is not a FrameworkElement, falls through to
            // null, so this selector picks no template for it.
            if (element != null && item != null && item is SelectableDataset)
            {
                SelectableDataset currentDataset = (SelectableDataset)item;


                if (currentDataset.Dataset == Dataset.Accessories3 || currentDataset.Dataset == Dataset.Accessories2 || currentDataset.Dataset == Dataset.Accessories1)
                {
                    return element.FindResource("SelectedDescriptionsTemplate") as DataTemplate;
                }
                else
                {
                    return element.FindResource("DatasetTemplate") as DataTemplate;
                }


            }

            return null;
        }
    }
}
