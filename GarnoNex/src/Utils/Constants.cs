/*
 * Holds enumerations shared across the application: ConfirmQuestion keys for confirmation and
 * message prompts, detail levels, units and variable kinds for code structures, and geometry view
 * kinds.
 */
namespace GarnoNex.Utils
{
    /// <summary>
    /// Every member has an explicit value, and the sequence has gaps: 17 to 20 and 36 are
    /// unassigned. Integers stored or cast from these members therefore map to fixed names, and a
    /// new member needs an unused value.
    /// </summary>
    public enum ConfirmQuestion
    {

        REMOVE_VARIANT = 0, REMOVE_PRODUCT = 1, REMOVE_ALL_VARIANTS = 2, SAVE_CHANGES = 3, CHANGE_VALVE = 4,
        CHANGE_LANGUAGE = 5, LOAD_PRODUCT_TEMPLATE_WITH_OLD_QMODEL = 6, OLD_QMODEL_NOT_ADDED = 7,
        REPLACE_EXISTING_QMODEL = 8, QMODEL_CHANGED = 9, WRONG_DATABASE_PASSWORD = 10, FILE_DOES_NOT_EXISTS = 11, FILE_ALREADY_EXISTS = 12, CANT_OPEN_FILE = 13,
        OLD_QMODEL = 14, MODELS_PURGED = 15, SOUND_DATA_WILL_BE_REMOVED = 16, CORRECT_VALIDATION_ERRORS = 21, SAVE_CHANGES_BEFORE_TAB_CHANGE = 22,
        VENTILATION_DATA_WILL_BE_REMOVED_MANY = 23, SOUND_DATA_WILL_BE_REDEFINED = 24, DATABASE_HAS_BEEN_EDITED_WITH_NEWER_VERSION = 25,
        DATABASE_HAS_BEEN_EDITED_WITH_OLDER_VERSION = 26, USE_PRODUCTMODELLER_TO_EDIT = 27,
        CONVERT_DUCTFAN_TO_ONE_SYSTEM = 28, CANNOT_EDIT_BELVILIX_PROJECT_FILES = 29, REMOVE_SELECTED_PRODUCTS = 30, REMOVE_SELECTED_VARIANTS = 31,
        EXPORT_COMPLETE = 32, IMPORT_COMPLETE = 33, IMPORT_DIFFERENTDATABASE = 34, GEOMETRY_REPLACE_COMPLETE = 35, 
        IMPORT_INVALID_DOCUMENT = 37, IMPORT_FILE_IN_USE = 38, EXPORT_NO_PRODUCTS_SELECTED = 39, PIPE_SYSTEM_WITHOUT_PIPING_PORTS = 40,
        MAXIMUM_AMOUNT_OF_VARIANTS_REACHED = 41, INVALID_CHARACTERS_IN_FILE_NAME = 42,
        SAVE_ADDITIONAL_DATA_CHANGES = 43, SAVE_OR_CONTINUE_ADDITIONAL_DATA_CHANGES = 44, SEPARATE_SPREADSHEETS_WILL_BE_EXPORTED = 45, 
        VENTILATION_DATA_WILL_BE_REMOVED_SINGLE = 46, VENTILATION_DATA_WILL_BE_CHANGED_MANY = 47,
        MAGICREATE_STARTS_IN_SINGLE_PRODUCT_EDIT_MODE = 48, CONFIRM_EXIT_IN_SINGLE_PRODUCT_EDIT_MODE = 49, MAXIMUM_FILENAME_LENGTH_EXCEEDED = 50,
        UNSUPPORTED_THIRD_PARTY_PRODUCT = 51, CONNECTOR_SHAPE_CHANGED = 52, 
        CHANGE_PUMP = 53, DISABLE_EFFECTIVE_AREAS = 54,
        COPY_TO_ALL_VARIANTS = 55, RESET_MATERIALS_FROM_QMODEL = 56, CONNECTION_POINT_DISTANCES_SET = 57, 
        THROW_LENGTH_DATA_WILL_BE_REMOVED_CURRENT = 58, THROW_LENGTH_DATA_WILL_BE_REMOVED_ALL = 59,
        NOT_DEFINED_IN_CONSTRUCTOR = 99
    }

    /// <summary>
    /// Values run from 0 in declared order, so default(DetailModes) is Unknown and reordering the
    /// members changes their numbers.
    /// </summary>
    public enum DetailModes
    {
        Unknown, CAT, LOD, LOD200, LOD300, LOD350
    }
    /// <summary>
    /// mm, cm and dm take 0, 1 and 2; Height, Length and Diameter on the next line do the same.
    /// </summary>
    public enum CodeStructUnit { mm, cm, dm };
    public enum CodeStructVariableType { Height, Length, Diameter };

    /// <summary>
    /// Default is 0, so an unset GeometryViewType reads as Default.
    /// </summary>
    public enum GeometryViewType
    {
        Default,AccessPanel,DistributionBox,ShuntGeometry,Mode45
    }
}
