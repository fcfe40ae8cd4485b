/*
 * Renders engineering diagrams for the selected product variant as PNG images and stores them on
 * the variant's view model. DrawDiagram uses the variant's class ID to pick one of three paths: a
 * flow product, a pump, or an air handling unit for fan variants. Each path gets a calculator from
 * the product search and has it draw into memory streams. The flow and AHU paths keep their
 * calculator and the last CDiagram in fields. ProcessDiagramClick reuses them to turn a click into
 * a new operation point and redraw, so it depends on an earlier DrawDiagram of the same kind. A
 * failed render shows a placeholder image from resources.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using TorviLix;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace GarnoNex.Utils
{
    public class DiagramControl
    {
        /// <summary>
        /// Created once in the constructor and reused by every DrawDiagram call to fill the search
        /// and search item for a variant.
        /// </summary>
        private SearchItemRetriever searchItemRetriver;
        /// <summary>
        /// Replaced on every flow or AHU tech diagram draw, so it holds the pixel-to-real mapping
        /// of the most recent draw. After DrawFlowProduct this is the last process drawn in its
        /// loop. ProcessDiagramClick reads it before doing anything else.
        /// </summary>
        CDiagram currentDiagram;
        /// <summary>
        /// Set by DrawAHUProduct and reused by ProcessDiagramClick for pressure limits, the
        /// operation point and redraws on fan variants.
        /// </summary>
        CAHUCalculator currentAhuCalculator;
        /// <summary>
        /// Set by DrawFlowProduct and reused by ProcessDiagramClick and the flow draw helpers for
        /// general ventilation variants.
        /// </summary>
        CFlowProductCalculator currentFlowProductCalculator;

        /// <summary>
        /// Copied from the variant only in the general ventilation cases of DrawDiagram, and kept
        /// until the next such draw. Pump and fan draws leave it as it was. It selects total or
        /// static pressure for the ventilation diagram and for the click limits.
        /// </summary>
        private bool isTotalPressureDropInUse = false;

        public DiagramControl()
        {
            this.searchItemRetriver = new SearchItemRetriever();
        }

        /// <summary>
        /// Builds the search item for the variant and dispatches on its class ID to the matching
        /// draw routine. Class IDs not listed fall to the default case, which draws nothing and
        /// leaves the view model's diagrams as they were.
        /// </summary>
        public void DrawDiagram(VariantVM variantVM)
        {
            Variant variant = variantVM.Variant;

            //This method can be called before anything has been selected, so there might not be a selected variant
            if (!string.IsNullOrEmpty(variant?.ID))
            {
                ProductAttribute heatingAttribute, coolingAttribute, dependentAttribute;
                CProductSearch productSearch = null;
                CProductSearchItem searchItem = null;
                // Fills productSearch and searchItem through the ref arguments; every draw routine
                // below reads both.
                this.searchItemRetriver.GetSearchItem(variant, ref productSearch, ref searchItem, false, true);

                // Both start true. Only the cases that read the PAR1649, PAR1648 and PAR1632
                // attributes can switch them off.
                bool drawHeating = true;
                bool drawCooling = true;

                #region Draw product diagram
                switch (variant.ClassID)
                {
                    case 4408899:
                        // Heating is drawn only when the PAR1649 attribute holds a value.
                        variant.TryGetAttribute(MCCommonUtils.GetName(new { PAR1649 = (short)1649 }), out heatingAttribute);
                        if (heatingAttribute.GetValue<object>() == null)
                        {
                            drawHeating = false;
                        }
                        // Cooling needs a value in PAR1648. When heating is also drawn, PAR1632
                        // must hold a value too. Example: PAR1649 and PAR1648 set, PAR1632 null
                        // gives heating on and cooling off. PAR1649 null, PAR1648 set and PAR1632
                        // null gives cooling on, because drawHeating is already false.
                        variant.TryGetAttribute(MCCommonUtils.GetName(new { PAR1648 = (short)1648 }), out coolingAttribute);
                        if (coolingAttribute.GetValue<object>() == null)
                        {
                            drawCooling = false;
                        }
                        else
                        {
                            variant.TryGetAttribute(MCCommonUtils.GetName(new { PAR1632 = (short)1632 }), out dependentAttribute);
                            if (dependentAttribute.GetValue<object>() == null && drawHeating)
                            {
                                drawCooling = false;
                            }
                        }
                        // Ventilation and throw length are switched off here, so if the calculator
                        // offers those processes they get the placeholder image.
                        DrawFlowProduct(productSearch, searchItem, drawHeating, drawCooling,
                                        drawVentilation: false, drawThrowLength: false, variantVM);
                        break;
                    case 4411976:
                    case 4479048:
                    case 4607304:
                    case 5396040:
                    case 5461576:
                    case 5527126:
                    case 5649224:
                    case 5655895:
                    case 5724232:
                    case 5920328:
                    case 6248008:
                        // These classes draw heating only. Any cooling, ventilation or throw
                        // length process the calculator offers gets the placeholder.
                        DrawFlowProduct(productSearch, searchItem, drawHeating: true,
                                                              drawCooling: false,
                                                              drawVentilation: false, drawThrowLength: false, variantVM);
                        break;

                    case 5591112:
                        DrawPumpProduct(productSearch, searchItem, variantVM);
                        break;

                    case 4277825:
                        // The cast requires a FanVariantVM for this class ID; any other view model
                        // type throws InvalidCastException.
                        var fanVariantVM = (FanVariantVM)variantVM;

                        // AHU diagrams are drawn only on the second tab. Each sound tab maps to
                        // its own system type, and the matching sound image is dropped; only
                        // ProcessDiagramClick builds it again.
                        if (fanVariantVM.IsSecondTabSelected && fanVariantVM.IsSoundSupplyTabSelected)
                        {
                            DrawAHUProduct(productSearch, searchItem, systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP, fanVariantVM);
                            fanVariantVM.SupplySoundLevels = null;
                        }
                        if (fanVariantVM.IsSecondTabSelected && fanVariantVM.IsSoundOutdoorTabSelected)
                        {
                            DrawAHUProduct(productSearch, searchItem, systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1, fanVariantVM);

                            fanVariantVM.SupplySoundLevels = null;
                        }
                        if (fanVariantVM.IsSecondTabSelected && fanVariantVM.IsSoundExtractTabSelected)
                        {
                            DrawAHUProduct(productSearch, searchItem, systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT, fanVariantVM);
                            fanVariantVM.ExtractSoundLevels = null;
                        }
                        if (fanVariantVM.IsSecondTabSelected && fanVariantVM.IsSoundExhaustTabSelected)
                        {
                            DrawAHUProduct(productSearch, searchItem, systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT_HRC, fanVariantVM);
                            fanVariantVM.ExtractSoundLevels = null;
                        }
                        // After the tab-specific draw, the base supply or extract type is drawn
                        // again. Each DrawAHUProduct call replaces currentAhuCalculator, so the
                        // last call decides what remains. Example: with the outdoor tab selected,
                        // SUP_OUTDOOR_1 is drawn first and then SUP, leaving the SUP image in
                        // SupplyDiagram and VentilationDiagram.
                        if (fanVariantVM.IsSecondTabSelected && (fanVariantVM.IsSoundSupplyTabSelected || fanVariantVM.IsSoundOutdoorTabSelected))
                        {
                            DrawAHUProduct(productSearch, searchItem, systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP, fanVariantVM);
                        }
                        if (fanVariantVM.IsSecondTabSelected && (fanVariantVM.IsSoundExtractTabSelected || fanVariantVM.IsSoundExhaustTabSelected))
                        {
                            DrawAHUProduct(productSearch, searchItem, systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT, fanVariantVM);
                        }
                        break;
                    case 4342595:
                        // Requires a GeneralVentilationVariant; the flag must be stored before
                        // DrawFlowProduct, because DrawFlowTechDiagram reads it.
                        GeneralVentilationVariant variantV = (GeneralVentilationVariant)variant;
                        this.isTotalPressureDropInUse = variantV.IsTotalPressureDrop;
                        variant.TryGetAttribute(MCCommonUtils.GetName(new { PAR1649 = (short)1649 }), out heatingAttribute);
                        if (heatingAttribute.GetValue<object>() == null)
                        {
                            drawHeating = false;
                        }
                        variant.TryGetAttribute(MCCommonUtils.GetName(new { PAR1648 = (short)1648 }), out coolingAttribute);
                        if (coolingAttribute.GetValue<object>() == null)
                        {
                            drawCooling = false;
                        }
                        else
                        {
                            variant.TryGetAttribute(MCCommonUtils.GetName(new { PAR1632 = (short)1632 }), out dependentAttribute);
                            if (dependentAttribute.GetValue<object>() == null && drawHeating)
                            {
                                drawCooling = false;
                            }
                        }
                        // This class is the only one that can draw all four processes, subject to
                        // the heating and cooling attribute rules above.
                        DrawFlowProduct(productSearch, searchItem, drawHeating, drawCooling,
                                                              drawVentilation: true, drawThrowLength: true, variantVM);
                        break;
                    case 4474177:
                    case 4474433:
                    case 4476737:
                    case 4477761:
                    case 4610113:
                    case 5462081:
                    case 5724225:
                    case 5784897:
                        GeneralVentilationVariant generalVariant = (GeneralVentilationVariant)variant;
                        this.isTotalPressureDropInUse = generalVariant.IsTotalPressureDrop;
                        // This test reads the current class of the main view model, not the
                        // variant's ClassID. For that class the second tab draws ventilation only,
                        // and the fourth tab adds the throw length. On any other tab
                        // DrawFlowProduct is not called and the existing diagrams stay.
                        if (variantVM.MainVM.CurrentClass.QbaseClass == 4477761)
                        {
                            if (variantVM.IsSecondTabSelected)
                            {
                                DrawFlowProduct(productSearch, searchItem, drawHeating: false,
                                                              drawCooling: false,
                                                              drawVentilation: true, drawThrowLength: false, variantVM);
                            }
                            else if (variantVM.IsFourthTabSelected)
                            {
                                DrawFlowProduct(productSearch, searchItem, drawHeating: false,
                                                              drawCooling: false,
                                                              drawVentilation: true, drawThrowLength: true, variantVM);
                            }
                        }
                        else
                        {
                            // The other classes in this group always draw ventilation only.
                            // Heating, cooling and throw length get placeholders.
                            DrawFlowProduct(productSearch, searchItem, drawHeating: false,
                                                              drawCooling: false,
                                                              drawVentilation: true, drawThrowLength: false, variantVM);
                        }
                        break;
                    default:
                        break;
                }
                #endregion

            }

        }

        /// <summary>
        /// Maps a click at pixel x,y on the shown diagram to real units through currentDiagram. It
        /// then clamps the real y to the pressure limits valid at the clicked x, sets that point as
        /// the operation point, and redraws the tech diagram and the 640 by 180 sound spectrum. A
        /// click outside the diagram changes nothing but the sound text.
        /// </summary>
        public void ProcessDiagramClick(int x, int y, systemTypeId typeId, VariantVM variantVM, int width, int height)
        {

            if (currentDiagram.isPixelInsideDiagram(x, y))
            {
                float clickRealX = this.currentDiagram.xPixelToReal(x);
                float clickRealY = this.currentDiagram.yPixelToReal(y);

                // Both limits are overwritten by the calculator's out parameters in whichever
                // branch runs.
                float dpLimitMin = 0.0f;
                float dpLimitMax = 0.0f;

                //Fan
                if (variantVM is FanVariantVM)
                {
                    // Returns the total pressure range allowed at the clicked x for this system
                    // type.
                    this.currentAhuCalculator.getDpTotLimitsStepless(typeId, clickRealX, out dpLimitMin, out dpLimitMax);

                    // Clamps y into the allowed range. Example: with limits 50 to 300, a click at
                    // 20 becomes 50 and a click at 400 becomes 300.
                    if (clickRealY < dpLimitMin)
                    {
                        clickRealY = dpLimitMin;
                    }
                    else if (clickRealY > dpLimitMax)
                    {
                        clickRealY = dpLimitMax;
                    }

                    FanVariantVM fanVariantVM = variantVM as FanVariantVM;
                    // The outdoor type sets the operation point on the supply loop, and the
                    // exhaust type sets it on the extract loop. The redraw below still uses the
                    // original typeId.
                    if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP ||
                        typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1)
                    {
                        this.currentAhuCalculator.setOperationPoint(systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP, clickRealX, clickRealY);
                    }
                    if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT || typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT_HRC)
                    {
                        this.currentAhuCalculator.setOperationPoint(systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT, clickRealX, clickRealY);
                    }

                    DrawAhuTechDiagram(typeId, width, height, fanVariantVM);

                    // The sound image size is fixed and independent of the width and height passed
                    // in.
                    int soundWidth = 640;
                    int soundHeight = 180;

                    DrawAhuSoundLevelsImage(typeId, soundWidth, soundHeight, fanVariantVM);

                    //Clear sound levels text
                    fanVariantVM.SoundLevelImageText = string.Empty;
                }

                //General ventilation
                if (variantVM is GeneralVentilationVariantVM)
                {
                    // Limits are first obtained as total pressure at the clicked x.
                    this.currentFlowProductCalculator.getDpTotLimits(processId.PI_VENTILATION, clickRealX, out dpLimitMin, out dpLimitMax);

                    // When static pressure is shown, both limits are converted to static pressure.
                    // A converted value is kept only if it is above zero. Example: a total minimum
                    // of 20 that converts to 0 stays at 20, while a maximum of 300 that converts
                    // to 260 becomes 260.
                    if (!isTotalPressureDropInUse)
                    {
                        float dpStMin = 0.0f;
                        this.currentFlowProductCalculator.dpTotToDpSt(processId.PI_VENTILATION, clickRealX, dpLimitMin, ref dpStMin);
                        if (dpStMin > 0f)
                        {
                            dpLimitMin = dpStMin;
                        }

                        float dpStMax = 0.0f;
                        this.currentFlowProductCalculator.dpTotToDpSt(processId.PI_VENTILATION, clickRealX, dpLimitMax, ref dpStMax);
                        if (dpStMax > 0f)
                        {
                            dpLimitMax = dpStMax;
                        }
                    }

                    if (clickRealY < dpLimitMin)
                    {
                        clickRealY = dpLimitMin;
                    }
                    else if (clickRealY > dpLimitMax)
                    {
                        clickRealY = dpLimitMax;
                    }

                    GeneralVentilationVariantVM gvvVM = variantVM as GeneralVentilationVariantVM;
                    // The operation point goes to the calculator's default process, and that
                    // process is redrawn. The sound spectrum below is always taken from the
                    // ventilation process.
                    processId proId = this.currentFlowProductCalculator.getDefaultProcessId();
                    this.currentFlowProductCalculator.setOperationPoint(proId, clickRealX, clickRealY);
                    DrawFlowTechDiagram(proId, width, height, variantVM);

                    int soundWidth = 640;
                    int soundHeight = 180;

                    DrawFlowSoundLevelsImage(processId.PI_VENTILATION, soundWidth, soundHeight, gvvVM);

                    //Clear sound levels text
                    gvvVM.SoundLevelImageText = string.Empty;
                }
            }
            else
            {
                // Shows the localized out-of-range label instead of touching the diagram or the
                // operation point.
                variantVM.SoundLevelImageText = App.LocalStr("Label_OutOfRange");
            }
        }

        /// <summary>
        /// Creates a new flow calculator each time and asks the search to fill it. Then it draws
        /// each process the calculator offers for diagrams: enabled processes are rendered at 640
        /// by 640, disabled ones get the placeholder. If getAsFlowProduct returns false, proIds
        /// stays empty and the four diagrams are only cleared.
        /// </summary>
        private void DrawFlowProduct(CProductSearch productSearch, CProductSearchItem searchItem,
            bool drawHeating, bool drawCooling, bool drawVentilation, bool drawThrowLength, VariantVM variantVM)
        {
            processId[] proIds = new processId[0];
            currentFlowProductCalculator = new CFlowProductCalculator();

            if (productSearch.getAsFlowProduct(ref searchItem, ref currentFlowProductCalculator))
            {
                currentFlowProductCalculator.getProcessIdsForDiagram(out proIds);
            }

            // Clearing all four first means any process the calculator does not offer ends up null
            // rather than keeping an older image.
            variantVM.CoolingDiagram = null;
            variantVM.HeatingDiagram = null;
            variantVM.VentilationDiagram = null;
            variantVM.ThrowLengthDiagram = null;

            // These classes let the user size the connection. The size is applied only when a
            // shape row is chosen and the second mode is not active, and it must be set before any
            // diagram is drawn.
            if (variantVM.Variant.ClassID == 5462081 ||
                variantVM.Variant.ClassID == 4610113 ||
                variantVM.Variant.ClassID == 5724225 ||
                variantVM.Variant.ClassID == 4474433)
            {
                // Set custom connection size
                CConnectionSize conSize = new CConnectionSize();
                // The cast requires a GeneralVentilationVariantVM for these class IDs.
                GeneralVentilationVariantVM genVarVM = ((GeneralVentilationVariantVM)variantVM);
                if (genVarVM.SelectedShapeTechDataRow != null && !genVarVM.IsSModeTwo)
                {
                    // Sizing mode 5 reads width and height from the row as RectanglesVM, and mode
                    // 4 reads the diameter as CylinderVM, so the selected row's type must match
                    // the mode.
                    if (genVarVM.IsSizingMode5)
                        conSize.setRectangular(((RectanglesVM)genVarVM.SelectedShapeTechDataRow).WidthAsShort, ((RectanglesVM)genVarVM.SelectedShapeTechDataRow).HeightAsShort);
                    else if (genVarVM.IsSizingMode4)
                        conSize.setCircular(((CylinderVM)genVarVM.SelectedShapeTechDataRow).DiameterAsShort);
                    currentFlowProductCalculator.setConnectionSize(conSize);
                }
            }

            foreach (processId proId in proIds)
            {
                // && binds tighter than ||, so each process is paired only with its own flag.
                // Example: PI_COOLING with drawCooling false gets the placeholder whatever the
                // other flags are.
                if (proId == processId.PI_HEATING && !drawHeating || proId == processId.PI_COOLING && !drawCooling ||
                    proId == processId.PI_VENTILATION && !drawVentilation || proId == processId.PI_THROWLENGTH && !drawThrowLength)
                {
                    BitmapImage dummyDiagram = GetDummyDiagram();
                    SetImage(proId, dummyDiagram, variantVM);
                }
                else
                {
                    int width = 640;
                    int height = 640;
                    DrawFlowTechDiagram(proId, width, height, variantVM);
                }
            }
        }

        /// <summary>
        /// Renders one flow process into the view model slot chosen by SetImage, and replaces
        /// currentDiagram along the way. Throw length uses its own draw call, which returns no
        /// CDiagram. In that case currentDiagram stays the fresh instance created here.
        /// </summary>
        private void DrawFlowTechDiagram(processId proId, int width, int height, VariantVM variantVM)
        {
            currentDiagram = new CDiagram();
            MemoryStream diagramStream = new MemoryStream();

            // The pressure type is set only before a ventilation draw, from the flag stored in
            // DrawDiagram.
            if (proId == processId.PI_VENTILATION)
            {
                if (this.isTotalPressureDropInUse)
                {
                    this.currentFlowProductCalculator.setAirDeviceDiagramPressureTypePtot();
                }
                else
                {
                    this.currentFlowProductCalculator.setAirDeviceDiagramPressureTypePst();
                }

            }

            // The same four class IDs that allow a custom connection size get the longer sound
            // label.
            if (variantVM.Variant.ClassID == 4474433 ||
                variantVM.Variant.ClassID == 4610113 ||
                variantVM.Variant.ClassID == 5462081 ||
                variantVM.Variant.ClassID == 5724225)
            { 
                this.currentFlowProductCalculator.setSoundValueLabel("Lp 10A (Er=A)");
            }
            else
            {
                this.currentFlowProductCalculator.setSoundValueLabel("Lp 10A");
            }

            bool success;
            if (proId == processId.PI_THROWLENGTH)
            {
                success = this.currentFlowProductCalculator.drawThrowLengthDiagram(out diagramStream, (short)width, (short)height);
            }
            else
            {
                success = this.currentFlowProductCalculator.drawTechDiagramPng(out currentDiagram, out diagramStream, proId, (short)width, (short)height);
            }

            // The PNG stream from the calculator becomes the image source. On failure the generic
            // placeholder takes its place, so the slot is never left null after a draw attempt.
            if (success)
            {
                BitmapImage image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = diagramStream;
                image.EndInit();

                SetImage(proId, image, variantVM);
            }
            else
            {
                BitmapImage dummyDiagram = GetDummyDiagram();
                SetImage(proId, dummyDiagram, variantVM);
            }
        }

        /// <summary>
        /// Saves the resource bitmap as PNG into memory and rewinds the stream. Without the rewind,
        /// BitmapImage would start reading at the end of the stream and find no image data.
        /// </summary>
        private BitmapImage GetDummyDiagram()
        {
            MemoryStream tmpStream = new MemoryStream();
            Properties.Resources.diagram.Save(tmpStream, ImageFormat.Png);
            tmpStream.Position = 0;

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = tmpStream;
            image.EndInit();

            return image;
        }

        /// <summary>
        /// Same as GetDummyDiagram, but with the fan placeholder; only the AHU tech diagram path
        /// uses it.
        /// </summary>
        private BitmapImage GetDummyAhuDiagram()
        {
            MemoryStream tmpStream = new MemoryStream();
            Properties.Resources.FanDummyDiagram.Save(tmpStream, ImageFormat.Png);
            tmpStream.Position = 0;

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = tmpStream;
            image.EndInit();

            return image;
        }

        /// <summary>
        /// Draws the pump diagram at 640 by 480 with a local calculator. The calculator and the
        /// CDiagram are not kept in the fields, so ProcessDiagramClick has nothing pump-specific to
        /// work with. The result always goes into the cooling slot. ThrowLengthDiagram is not
        /// cleared here.
        /// </summary>
        private void DrawPumpProduct(CProductSearch productSearch, CProductSearchItem searchItem, VariantVM variantVM)
        {
            CPumpCalculator pumpCalculator = new CPumpCalculator();

            // The out parameter replaces the calculator created just above.
            productSearch.getAsPumpProduct(ref searchItem, out pumpCalculator);

            int width = 640;
            int height = 480;
            CDiagram diagram = new CDiagram();

            variantVM.CoolingDiagram = null;
            variantVM.HeatingDiagram = null;
            variantVM.VentilationDiagram = null;

            MemoryStream diagramStream = new MemoryStream();
            bool success = pumpCalculator.drawTechDiagramPng(out diagram, out diagramStream, (short)width, (short)height);

            if (success)
            {
                BitmapImage image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = diagramStream;
                image.EndInit();

                SetImage(processId.PI_COOLING, image, variantVM);
            }
            else
            {
                BitmapImage dummyDiagram = GetDummyDiagram();
                SetImage(processId.PI_COOLING, dummyDiagram, variantVM);
            }
        }

        /// <summary>
        /// Replaces currentAhuCalculator with one filled by the search, resets currentDiagram and
        /// the ventilation image, and then draws at 640 by 640.
        /// </summary>
        private void DrawAHUProduct(CProductSearch productSearch, CProductSearchItem searchItem,
            systemTypeId typeId, FanVariantVM fanVariantVM)
        {
            currentAhuCalculator = new CAHUCalculator();

            productSearch.getAsAHUProduct(ref searchItem, out currentAhuCalculator);

            int width = 640;
            int height = 640;

            currentDiagram = new CDiagram();
            fanVariantVM.VentilationDiagram = null;

            DrawAhuTechDiagram(typeId, width, height, fanVariantVM);
        }

        /// <summary>
        /// Shared by DrawAHUProduct and ProcessDiagramClick. On success the image goes to both the
        /// side-specific property and VentilationDiagram. Supply and outdoor types count as supply,
        /// and extract and exhaust types count as extract.
        /// </summary>
        private void DrawAhuTechDiagram(systemTypeId typeId, int width, int height, FanVariantVM fanVariantVM)
        {
            MemoryStream diagramStream = null;
            bool success = currentAhuCalculator.drawTechDiagramPng(out currentDiagram, out diagramStream, typeId, (short)width, (short)height);

            if (success)
            {
                BitmapImage image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = diagramStream;
                image.EndInit();

                if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP || typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1)
                {
                    fanVariantVM.SupplyDiagram = image;
                    fanVariantVM.VentilationDiagram = image;
                }
                if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT || typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT_HRC)
                {
                    fanVariantVM.ExtractDiagram = image;
                    fanVariantVM.VentilationDiagram = image;
                }
            }
            else
            {
                // On failure VentilationDiagram always gets the fan placeholder. SupplyDiagram and
                // ExtractDiagram get it only for the base SUP and EXT types; outdoor and exhaust
                // types leave them as they were.
                BitmapImage dummyDiagram = GetDummyAhuDiagram();
                fanVariantVM.VentilationDiagram = dummyDiagram;
                if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP)
                {
                    fanVariantVM.SupplyDiagram = dummyDiagram;
                }
                if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT)
                {
                    fanVariantVM.ExtractDiagram = dummyDiagram;
                }
            }
        }

        /// <summary>
        /// Draws the sound spectrum of the current AHU operation point. On success it sets the
        /// side-specific image and CurrentSoundLevels.
        /// </summary>
        private void DrawAhuSoundLevelsImage(systemTypeId typeId, int width, int height, FanVariantVM fanVariantVM)
        {
            MemoryStream soundLevelsStream = new MemoryStream();

            bool success = currentAhuCalculator.drawSoundSpectrumPng(out soundLevelsStream, typeId,
                                                                byte.MaxValue, 0, 0,
                                                                (short)width, (short)height);

            if (success)
            {
                BitmapImage image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = soundLevelsStream;
                image.EndInit();

                if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP || typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1)
                {
                    fanVariantVM.SupplySoundLevels = image;
                    fanVariantVM.CurrentSoundLevels = image;
                }
                if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT || typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT_HRC)
                {
                    fanVariantVM.ExtractSoundLevels = image;
                    fanVariantVM.CurrentSoundLevels = image;
                }
            }
            else
            {
                // On failure CurrentSoundLevels is cleared. The side-specific image is cleared
                // only for the base SUP and EXT types.
                fanVariantVM.CurrentSoundLevels = null;

                if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP)
                {
                    fanVariantVM.SupplySoundLevels = null;
                }
                if (typeId == systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT)
                {
                    fanVariantVM.ExtractSoundLevels = null;
                }
            }
        }

        /// <summary>
        /// Draws the sound spectrum from the flow calculator kept by DrawFlowProduct.
        /// CurrentSoundLevels gets the image on success and null on failure.
        /// </summary>
        private void DrawFlowSoundLevelsImage(processId pid, int width, int height, GeneralVentilationVariantVM generalVentilationVariantVM)
        {
            MemoryStream soundLevelsStream = new MemoryStream();

            bool success = currentFlowProductCalculator.drawSoundSpectrumPng(out soundLevelsStream, pid,
                                                                byte.MaxValue, 0, 0,
                                                                (short)width, (short)height);

            if (success)
            {
                BitmapImage image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = soundLevelsStream;
                image.EndInit();

                generalVentilationVariantVM.CurrentSoundLevels = image;
            }
            else
            {
                generalVentilationVariantVM.CurrentSoundLevels = null;
            }
        }

        /// <summary>
        /// Routes an image to the view model property for its process. Process IDs other than these
        /// four are ignored.
        /// </summary>
        private void SetImage(processId proId, BitmapImage image, VariantVM variantVM)
        {
            switch (proId)
            {
                case processId.PI_COOLING:
                    variantVM.CoolingDiagram = image;
                    break;
                case processId.PI_HEATING:
                    variantVM.HeatingDiagram = image;
                    break;
                case processId.PI_VENTILATION:
                    variantVM.VentilationDiagram = image;
                    break;
                case processId.PI_THROWLENGTH:
                    variantVM.ThrowLengthDiagram = image;
                    break;
                default:
                    break;
            }
        }
    }
}
