/*
 * Picks the template for an AttributeReportItem. Family-data items use FamilyDataTemplate, and
 * every other item type falls back to ValidationItemTemplate; both are resolved through
 * FindResource on the container.
 */
using GarnoNex.Utils.Models;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Utils.TemplateSelectors
{
    public class ReportItemTemplateSelector: DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            
            // Other item types, or containers that are not FrameworkElements, get null, because
            // FindResource needs a FrameworkElement to search from.
            if (element != null && item != null && item is AttributeReportItem)
            {
                AttributeReportItem reportItem = (AttributeReportItem)item;

                if (reportItem.ReportItemType == AttributeReportItem.AttributeReportItemType.FamilyData)
                    return element.FindResource("FamilyDataTemplate") as DataTemplate;
                else
                    return element.FindResource("ValidationItemTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
