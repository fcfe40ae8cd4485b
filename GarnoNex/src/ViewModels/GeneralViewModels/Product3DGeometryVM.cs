/*
 * View model for a 3D geometry panel that keeps display toggles for labels, wireframe or solid 3D
 * view, model availability and dialog mode, all stored through BaseVM's
 * PropertyValue/SetPropertyValue helpers. Its three commands flip those toggles and pass the label
 * state to the GeometryViewControl it creates with a reference to itself. A GDI+ wireframe image
 * assigned to WireFrameImage is re-encoded into a WPF BitmapImage held in WPFWireFrameImage.
 * MainVM is assigned from outside and must be set before the select command or
 * SetDefaultDetailsColumnWidths run.
 */
using GarnoNex.Utils;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Interop;
using System.Drawing.Text;
using System.Windows.Media;
using System.Windows;
using System;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class Product3DGeometryVM : BaseVM
    {
        private MainVM mainVM;
        private UserControl view3DControl;
        private GeometryViewControl geometryViewControl;

        public CRelayCommand Select3DGeometry { get; set; }
        public CRelayCommand WithOrWithoutLabels { get; set; }
        public CRelayCommand WireframeOr3D { get; set; }  
       
        public GeometryViewControl GeometryViewControl => geometryViewControl;
        public UserControl View3DControl { get => view3DControl; set => view3DControl = value; }

        /// <summary>
        /// Get/Set Image for Wireframe display
        /// </summary>
        public Image WireFrameImage
        {
            get => PropertyValue(() => WireFrameImage);

            set
            {
                SetPropertyValue(() => WireFrameImage, value);

                // The image is saved as JPEG bytes, and the BitmapImage reads from a new stream
                // over a copy of those bytes, so WPF bindings can show a picture that arrived as a
                // GDI+ image.
                MemoryStream memoryStream = new MemoryStream();
                WireFrameImage.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);

                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = new MemoryStream(memoryStream.ToArray());
                bitmapImage.EndInit();

                // Each new GDI+ image replaces the WPF one here, keeping the two image properties
                // in step.
                WPFWireFrameImage = bitmapImage;
            }
        }

        public BitmapImage WPFWireFrameImage
        {
            get => PropertyValue(() => WPFWireFrameImage);

            set => SetPropertyValue(() => WPFWireFrameImage, value);
        }

        public MainVM MainVM
        {
            get => mainVM;
            set => mainVM = value;
        }

        public bool IsLabelsShown
        {
            get
            {
                return PropertyValue(() => IsLabelsShown);
            }
            set
            {
                SetPropertyValue(() => IsLabelsShown, value);

                // Forwarded only when a MainVM is attached and the view is not in product mode;
                // during construction MainVM is still null, so the initial false is stored locally
                // only.
                if (MainVM != null && !GeometryViewControl.IsProduct)
                {
                    MainVM.IsLabelsShown = IsLabelsShown;
                }
            }
        }

        public bool IsWireframeShown
        {
            get
            {
                return PropertyValue(() => IsWireframeShown);
            }
            set => SetPropertyValue(() => IsWireframeShown, value);
        }

        public bool Is3DShown
        {
            get
            {
                return PropertyValue(() => Is3DShown);
            }
            set => SetPropertyValue(() => Is3DShown, value);
        }

        public bool IsQModelAvailable
        {
            get
            {
                return PropertyValue(() => IsQModelAvailable);
            }

            set => SetPropertyValue(() => IsQModelAvailable, value);
        }

        public bool IsSelect3DShown
        {
            get
            {
                return PropertyValue(() => IsSelect3DShown);
            }

            set => SetPropertyValue(() => IsSelect3DShown, value);
        }

        public bool IsNotDialog
        {
            get
            {
                return PropertyValue(() => IsNotDialog);
            }

            set => SetPropertyValue(() => IsNotDialog, value);
        }
        
        public bool IsServiceAreaVisible { get; set; }

        public Product3DGeometryVM()
        {   
            view3DControl = new UserControl();
            // The control receives this view model, so it can reach the toggles declared above.
            geometryViewControl = new GeometryViewControl(this);

            Select3DGeometry = new CRelayCommand(param => Select3DGeometryCmdExecute());
            WithOrWithoutLabels = new CRelayCommand(param => WithOrWithoutLabelsCmdExecute());
            WireframeOr3D = new CRelayCommand(param => WireframeOr3DCmdExecute());

            // Starts in solid 3D mode with labels hidden; the wireframe command then keeps
            // Is3DShown the inverse of IsWireframeShown.
            Is3DShown = true;
            IsWireframeShown = false;
            IsLabelsShown = false;
        }

        public void SetDefaultDetailsColumnWidths()
        {
            // Equal star weights (300 and 300) split the available width half and half, whatever
            // the window size.
            this.MainVM.MainV.DetailsFirstColumn.Width = new GridLength(300, GridUnitType.Star);
            this.MainVM.MainV.DetailsSecondColumn.Width = new GridLength(300, GridUnitType.Star);
        }

        /// <summary>
        /// Copies the image into a new Bitmap, builds a BitmapSource from its HBITMAP over the
        /// whole image (Int32Rect.Empty), and returns an Image control fixed at 500 by 600 with
        /// Stretch.Fill, so a source that is not 5:6 appears stretched.
        /// </summary>
        private System.Windows.Controls.Image ConvertDrawingImageToWPFImage(System.Drawing.Image gdiImg)
        {
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();

            Bitmap bmp = new Bitmap(gdiImg);
            IntPtr bmpPt = bmp.GetHbitmap();
            ImageSource imgSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                 bmpPt,
                 IntPtr.Zero,
                 Int32Rect.Empty,
                 System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            img.Source = imgSource;
            img.Width = 500;
            img.Height = 600;
            img.Stretch = Stretch.Fill;

            return img;
        }

        private void Select3DGeometryCmdExecute()
        {
            this.mainVM.SelectQmodel();
        }

        private void WithOrWithoutLabelsCmdExecute()
        {
            // Toggles first and then passes the new value, so the control gets the state just
            // stored, which the setter has also sent to MainVM where that applies.
            IsLabelsShown = !IsLabelsShown;
            GeometryViewControl.LabelHandling(IsLabelsShown);
        }

        private void WireframeOr3DCmdExecute()
        {
            // Example: from the default 3D view, one press sets IsWireframeShown true and
            // Is3DShown false, a second press restores 3D; labels are reapplied with the unchanged
            // IsLabelsShown after each switch.
            IsWireframeShown = !IsWireframeShown;
            Is3DShown = !IsWireframeShown;
            GeometryViewControl.LabelHandling(IsLabelsShown);
        }
    }
}
