/*
 * Renders the power diagram of the radiators variant's product into a PNG bitmap for the view
 * model. DrawDiagram looks up the product's search item, builds a radiator calculator from it,
 * sets the requested size and draws the image. When drawing fails, it falls back to a bundled
 * placeholder image.
 */
using GarnoNex.Properties;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Utils;
using TorviLix;
using System.IO;

namespace GarnoNex.Utils
{
    public class PowerDiagramControl
    {
        private RadiatorsVariantVM radiatorsVariantVM;
        private SearchItemRetriever searchItemRetriver;

        public PowerDiagramControl(RadiatorsVariantVM radiatorsVariantVM)
        {
            this.radiatorsVariantVM = radiatorsVariantVM;
            searchItemRetriver = new SearchItemRetriever();
        }

        /// <summary>
        /// Does nothing when the product or its ID is missing, so any earlier diagram stays. Width
        /// and height are narrowed to short and set as the radiator's active size, not the image
        /// size.
        /// </summary>
        public void DrawDiagram(long width, long height)
        {  
            var product = radiatorsVariantVM.RadiatorsProduct;
            if (!string.IsNullOrEmpty(product?.ID))
            {
                CProductSearch searchProduct = null;
                CProductSearchItem selectedSeriesItem = null;
                searchItemRetriver.GetSearchItem(product, ref searchProduct, ref selectedSeriesItem, true);
                CRadiatorCalculator calculator = new CRadiatorCalculator();
                searchProduct.getAsRadiatorProduct(ref selectedSeriesItem, ref calculator);

                int width_ = 640;
                int height_ = 480;

                CDiagram diagram = new CDiagram();
                radiatorsVariantVM.PowerDiagram = null;
                MemoryStream image = new MemoryStream();

                calculator.setActiveSize((short)width, (short)height);
                float volume = 0;
                calculator.getVolume(ref volume);

                // The image size is fixed at 640 by 480, whatever width and height were passed in.
                bool isDrawn = calculator.drawPowerDiagramPng(ref diagram, ref image, 30f, 50f, (short)width_, (short)height_);

                if (isDrawn == true){
                    var myImage = new System.Windows.Media.Imaging.BitmapImage();
                    myImage.BeginInit();
                    myImage.StreamSource = image;
                    myImage.EndInit();
                    radiatorsVariantVM.PowerDiagram = myImage;
                }
                else
                {
                    radiatorsVariantVM.PowerDiagram = GetDummyDiagram();
                }
            }
        }


        /// <summary>
        /// Encodes the placeholder resource bitmap as PNG and rewinds the stream to 0, because
        /// BitmapImage reads from the stream's current position.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage GetDummyDiagram()
        {
            var ms = new MemoryStream();
            Resources.RadiatorDummyDiagram.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            ms.Position = 0;

            var myImage = new System.Windows.Media.Imaging.BitmapImage();
            myImage.BeginInit();
            myImage.StreamSource = ms;
            myImage.EndInit();
            return myImage;
        }


    }
}
