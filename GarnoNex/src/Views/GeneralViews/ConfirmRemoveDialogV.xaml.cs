/*
 * Shows a modal yes/no or notice dialog whose message and button captions are picked from a
 * ConfirmQuestion value, with each text read from the localized string table through App.LocalStr.
 * The constructor first applies the caller's cancelEnabled choice, then lets the chosen case fill
 * ConfirmBlock and the button captions. Some cases force Cancel off or on. After the switch, a
 * disabled Cancel is hidden and OK is centred across both grid columns. The two click handlers
 * report the answer through DialogResult, true for OK and false for Cancel, so callers read the
 * result of ShowDialog; the window can also be dragged with the left mouse button.
 */
using GarnoNex.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    public partial class ConfirmRemoveDialogV : Window
    {
        /// <summary>
        /// cancelEnabled is only a starting value. Cases that set CancelButton.IsEnabled override
        /// it, and cases that leave it alone keep it. For example, passing false with
        /// REMOVE_PRODUCT hides Cancel, while passing false with IMPORT_FILE_IN_USE still shows it.
        /// </summary>
        public ConfirmRemoveDialogV(ConfirmQuestion confirmQuestion, bool cancelEnabled = true)
        {
            // Must run before anything else in the constructor, because OkButton, CancelButton,
            // ConfirmBlock and ConfirmScroll are the named XAML elements it creates.
            InitializeComponent();

            // Puts keyboard focus on OK from the start, so a keyboard user's first key press acts
            // on OK, not Cancel.
            OkButton.Focus();
            // Set before the switch so the cases below can override the caller's choice; the final
            // value is what the visibility check after the switch acts on.
            CancelButton.IsEnabled = cancelEnabled;

            // Each case sets the message text and the captions of the buttons it will show. A
            // ConfirmQuestion value with no case here changes nothing, so the dialog keeps the
            // text and captions given in XAML, and Cancel follows cancelEnabled.
            switch (confirmQuestion)
            {
                // Question cases like this one keep Cancel as the caller set it and label the
                // buttons with the localized OK and Cancel strings, so a true result means the
                // user agreed.
                case ConfirmQuestion.REMOVE_PRODUCT:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmProductRemove");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.REMOVE_SELECTED_PRODUCTS:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmSelectedProductsRemove");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.REMOVE_VARIANT:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmVariantRemove");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.REMOVE_SELECTED_VARIANTS:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmSelectedVariantsRemove");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.REMOVE_ALL_VARIANTS:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmAllVariantsRemove");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.SAVE_CHANGES:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmSaveChanges");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.CHANGE_VALVE:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmValveChange");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.CHANGE_PUMP:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmPumpChange");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.CHANGE_LANGUAGE:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmLanguageChange");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.LOAD_PRODUCT_TEMPLATE_WITH_OLD_QMODEL:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmLoadTemplateWithOldQmodel");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.OLD_QMODEL_NOT_ADDED:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmOldQmodelNotAdded");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.REPLACE_EXISTING_QMODEL:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmReplaceExistingQmodel");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                // Notice cases from here on force Cancel off whatever the caller passed, so only
                // OK is shown after the visibility check. The Cancel caption is still set, but the
                // button is hidden.
                case ConfirmQuestion.QMODEL_CHANGED:
                    ConfirmBlock.Text = App.LocalStr("Message_QmodelChanged");
                    CancelButton.IsEnabled = false;
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.WRONG_DATABASE_PASSWORD:
                    ConfirmBlock.Text = App.LocalStr("Message_WrongDatabasePassword");
                    CancelButton.IsEnabled = false;
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.FILE_DOES_NOT_EXISTS:
                    ConfirmBlock.Text = App.LocalStr("Message_FileDoesNotExists");
                    CancelButton.IsEnabled = false;
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.FILE_ALREADY_EXISTS:
                    ConfirmBlock.Text = App.LocalStr("Message_FileAlreadyExists");
                    CancelButton.IsEnabled = false;
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.CANT_OPEN_FILE:
                    ConfirmBlock.Text = App.LocalStr("Message_FileOpenError");
                    CancelButton.IsEnabled = false;
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.OLD_QMODEL:
                    ConfirmBlock.Text = App.LocalStr("Message_OldQmodelVersion");
                    CancelButton.IsEnabled = false;
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                // No message text is set for this case, so ConfirmBlock keeps whatever its XAML
                // declares. Cancel follows cancelEnabled.
                case ConfirmQuestion.MODELS_PURGED:
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.SOUND_DATA_WILL_BE_REMOVED:
                    ConfirmBlock.Text = App.LocalStr("Message_SoundDataWillBeRemoved");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                // Cancel is forced off and hidden, so its caption is not set here, and it keeps
                // its XAML content.
                case ConfirmQuestion.CORRECT_VALIDATION_ERRORS:
                    ConfirmBlock.Text = App.LocalStr("Message_CorrectValidationErrors");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.SAVE_CHANGES_BEFORE_TAB_CHANGE:
                    ConfirmBlock.Text = App.LocalStr("Message_SaveChangesBeforeTabChange");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.VENTILATION_DATA_WILL_BE_REMOVED_MANY:
                    ConfirmBlock.Text = App.LocalStr("Message_VentilationDataWillBeRemovedMany");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.VENTILATION_DATA_WILL_BE_CHANGED_MANY:
                    ConfirmBlock.Text = App.LocalStr("Message_VentilationDataWillBeChangedMany");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.VENTILATION_DATA_WILL_BE_REMOVED_SINGLE:
                    ConfirmBlock.Text = App.LocalStr("Message_VentilationDataWillBeRemovedSingle");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.SOUND_DATA_WILL_BE_REDEFINED:
                    ConfirmBlock.Text = App.LocalStr("Message_SoundDataWillBeRedefined");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                // Unlike the older-version case below, this one forces Cancel off, making it a
                // notice the user can only accept.
                case ConfirmQuestion.DATABASE_HAS_BEEN_EDITED_WITH_NEWER_VERSION:
                    ConfirmBlock.Text = App.LocalStr("Message_DatabaseHasBeenEditedWithNewerVersion");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;

                // Cancel keeps the caller's setting here, so the caller can let the user turn down
                // the older-version warning.
                case ConfirmQuestion.DATABASE_HAS_BEEN_EDITED_WITH_OLDER_VERSION:
                    ConfirmBlock.Text = App.LocalStr("Message_DatabaseHasBeenEditedWithOlderVersion");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.USE_PRODUCTMODELLER_TO_EDIT:
                    ConfirmBlock.Text = App.LocalStr("Message_EditWithProductModeller");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.CONVERT_DUCTFAN_TO_ONE_SYSTEM:
                    ConfirmBlock.Text = App.LocalStr("Message_ConvertFanDeviceType");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;

                // Notice with only OK available; the message key is used exactly as written.
                case ConfirmQuestion.CANNOT_EDIT_BELVILIX_PROJECT_FILES:
                    ConfirmBlock.Text = App.LocalStr("Message_CannotEditBelviLixProjectFiles");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.GEOMETRY_REPLACE_COMPLETE:
                    ConfirmBlock.Text = App.LocalStr("Geometry_ReplaceComplete");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                // Sets the OK caption before the Cancel caption. The order does not matter, since
                // the two properties are independent.
                case ConfirmQuestion.IMPORT_DIFFERENTDATABASE:
                    ConfirmBlock.Text = App.LocalStr("Export_DifferentDatabase");
                    OkButton.Content = App.LocalStr("Message_OK");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    break;

                case ConfirmQuestion.IMPORT_INVALID_DOCUMENT:
                    ConfirmBlock.Text = App.LocalStr("Export_InvalidDocument");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                // Forces Cancel on even when the caller passed false, so the user can always back
                // out of this prompt.
                case ConfirmQuestion.IMPORT_FILE_IN_USE:
                    ConfirmBlock.Text = App.LocalStr("Export_FileInUseClose");
                    CancelButton.IsEnabled = true;
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.EXPORT_NO_PRODUCTS_SELECTED:
                    ConfirmBlock.Text = App.LocalStr("Export_NoProductsSelected");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.PIPE_SYSTEM_WITHOUT_PIPING_PORTS:
                    ConfirmBlock.Text = App.LocalStr("Message_Pipesystem_without_ports");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.MAXIMUM_AMOUNT_OF_VARIANTS_REACHED:
                    ConfirmBlock.Text = App.LocalStr("Message_MaximumAmountOfVariants");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.INVALID_CHARACTERS_IN_FILE_NAME:
                    ConfirmBlock.Text = App.LocalStr("Message_InvalidCharactersInFileName");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.SAVE_ADDITIONAL_DATA_CHANGES:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmSaveAdditionalDataChanges");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                // Only this case changes layout: it turns on wrapping and disables the horizontal
                // scroll bar of ConfirmScroll, so the long message wraps to the dialog width
                // instead of scrolling sideways.
                case ConfirmQuestion.SAVE_OR_CONTINUE_ADDITIONAL_DATA_CHANGES:
                    ConfirmBlock.TextWrapping = TextWrapping.Wrap;
                    ConfirmScroll.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmSaveOrContinueAdditionalDataChanges");
                    // Captions are swapped for Continue and Publish. The result still comes from
                    // the buttons, so false means Continue and true means Publish.
                    CancelButton.Content = App.LocalStr("Message_CONTINUE");
                    OkButton.Content = App.LocalStr("Message_PUBLISH");
                    break;
                case ConfirmQuestion.SEPARATE_SPREADSHEETS_WILL_BE_EXPORTED:
                    ConfirmBlock.Text = App.LocalStr("Message_SeparateSpreadsheetsWillBeExported");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.MAGICREATE_STARTS_IN_SINGLE_PRODUCT_EDIT_MODE:
                    ConfirmBlock.Text = App.LocalStr("Message_MagiCreate_SingleProductEditMode");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                // Forces Cancel on and relabels the buttons Yes and No, so a true result means
                // Yes.
                case ConfirmQuestion.CONFIRM_EXIT_IN_SINGLE_PRODUCT_EDIT_MODE:
                    ConfirmBlock.Text = App.LocalStr("Message_ConfirmExitInSingleProductEditMode");
                    CancelButton.IsEnabled = true;
                    CancelButton.Content = App.LocalStr("Message_NO");
                    OkButton.Content = App.LocalStr("Message_YES");
                    break;

                case ConfirmQuestion.MAXIMUM_FILENAME_LENGTH_EXCEEDED:
                    ConfirmBlock.Text = App.LocalStr("Message_FilenameTooLong");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;

                case ConfirmQuestion.UNSUPPORTED_THIRD_PARTY_PRODUCT:
                    ConfirmBlock.Text = App.LocalStr("Message_UnsupportedThirdPartyProduct");
                    CancelButton.IsEnabled = false;
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;

                case ConfirmQuestion.CONNECTOR_SHAPE_CHANGED:
                    ConfirmBlock.Text = App.LocalStr("Message_ChangeConnectorShape");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.DISABLE_EFFECTIVE_AREAS:
                    ConfirmBlock.Text = App.LocalStr("Message_ChangeEffectiveAre");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.COPY_TO_ALL_VARIANTS:
                    ConfirmBlock.Text = App.LocalStr("Message_CopyMaterialsToAllVariants");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.RESET_MATERIALS_FROM_QMODEL:
                    ConfirmBlock.Text = App.LocalStr("Message_ResetMaterialsFromQmodel");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;

                // Only the OK caption is set. Cancel keeps the caller's setting and its XAML
                // caption, and stays visible when cancelEnabled is true.
                case ConfirmQuestion.CONNECTION_POINT_DISTANCES_SET:
                    ConfirmBlock.Text = App.LocalStr("Message_ConnectionPointsSet");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;

                // The current and all variants of this warning differ only in the message key;
                // both keep Cancel per cancelEnabled.
                case ConfirmQuestion.THROW_LENGTH_DATA_WILL_BE_REMOVED_CURRENT:
                    ConfirmBlock.Text = App.LocalStr("Message_ThrowLengthDataWillBeRemovedCurrent");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
                case ConfirmQuestion.THROW_LENGTH_DATA_WILL_BE_REMOVED_ALL:
                    ConfirmBlock.Text = App.LocalStr("Message_ThrowLengthDataWillBeRemovedAll");
                    CancelButton.Content = App.LocalStr("Message_Cancel");
                    OkButton.Content = App.LocalStr("Message_OK");
                    break;
            }

            // Tests the final IsEnabled after the switch, so it covers both the caller's false and
            // any case that forced Cancel off. For example, WRONG_DATABASE_PASSWORD with
            // cancelEnabled true still ends up here.
            if (!CancelButton.IsEnabled)
            {
                // Hidden keeps the button's layout slot, unlike Collapsed. Spanning OK across two
                // columns and centring it places OK in the middle of the dialog, not beside an
                // empty gap.
                CancelButton.Visibility = Visibility.Hidden;
                OkButton.HorizontalAlignment = HorizontalAlignment.Center;
                OkButton.SetValue(Grid.ColumnSpanProperty, 2);
            }
        }

        /// <summary>
        /// Lets the user drag the window by pressing the left mouse button on it. DragMove only
        /// works while the left button is down, which is why it sits in this handler.
        /// </summary>
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog ends the modal loop and
            // makes ShowDialog return false. Setting it on a window opened with Show throws in
            // WPF.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// OK path: the caller's ShowDialog returns true, and the caller takes that as consent for
        /// the action named by the ConfirmQuestion value.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
