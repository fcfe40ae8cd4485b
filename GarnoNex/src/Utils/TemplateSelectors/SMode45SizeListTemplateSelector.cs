/*
 * Selects the list item template for shape previews in a size list. RectanglePreviewVM items get
 * the rectangle template, and any other ShapePreviewVM subtype gets the cylinder template,
 * resolved from the container's resources.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Utils.TemplateSelectors
{
    public class SMode45SizeListTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element != null && item != null && item is ShapePreviewVM)
            {
                ShapePreviewVM currentItem = (ShapePreviewVM)item;

                // The test is on the runtime subtype, so any ShapePreviewVM subclass other than
                // RectanglePreviewVM receives the cylinder template.
                if (currentItem is RectanglePreviewVM)
                {
                    return element.FindResource("RectangleSizeSelectionListItem") as DataTemplate;
                }
                else
                {
                    return element.FindResource("CylinderSizeSelectionListItem") as DataTemplate;
                }
            }

            return null;
        }
    }
}
