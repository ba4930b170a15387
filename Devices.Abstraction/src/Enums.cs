/*
 * Defines the numeric codes that the device layer shares with the sorter library: notification
 * kinds, transport error codes, device states, a layered error-code space, character sets, and the
 * device-type, model, printer and image-format codes. Several enums take their values from MvxApi
 * constants, so their numbers follow that API. Others use implicit or literal values fixed here.
 * Nothing here holds state. Any raw integer cast into one of these types is accepted even when no
 * member matches it, and it then prints as a bare number.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    /// <summary>
    /// Tipi per alcune funzioni delle librerie CIS
    /// </summary>
    #region Public Enums

    /// <summary>
    /// Maschera per notifiche messaggi di completed riscontro 
    /// </summary>
    public enum WMPAR
    {
        /// <summary>
        /// New sanner is attached to pc
        /// </summary>
        SORTER_CONNECTED,
        /// <summary>
        /// Members have implicit values counting up from SORTER_CONNECTED = 0, so
        /// SORTER_DISCONNECTED is 1 and COMPRESSED_IMG_FOR_DECISION is 13. Inserting or reordering
        /// a member shifts every later value and changes what each raw notification number maps to.
        /// </summary>
        SORTER_DISCONNECTED,
        SORTER_NEW_DOCUMENT,
        SORTER_MICR_AVAILABLE,
        SORTER_SET_ITEM_OUTPUT,
        SORTER_DOCUMENT_INSIDE_POCKET,
        SORTER_EXCEPTION,
        IMAGES_READY,
        SNIPPETS_READY,
        DOC_COMPLETED,
        STANDBY,
        /// <summary>
        /// New magnetic card has been inserted
        /// </summary>
        MAGCARD,
        SET_DOWNSTREAM_OPTIONS,

        COMPRESSED_IMG_FOR_DECISION
    }

    /// <summary>
    /// Values run explicitly from 1 to 18 and no member has 0, so default(TransportErrorCodes),
    /// which is 0, matches no name.
    /// </summary>
    public enum TransportErrorCodes
    {
        ERR_DOC_LOST = 1,
        ERR_DOC_LENGTH = 2,
        ERR_DOC_FEED = 3,
        ERR_FREE_TRACK = 4,
        ERR_DOC_DEST = 5,
        ERR_FULL_POCKET = 6,
        ERR_OPEN_POCKET = 7,
        ERR_DOUBLE_FEEDING = 8,
        ERR_DEFAULT_POCKET = 9,
        ERR_BUSY_PHOTO = 10,
        ERR_PRINTER = 11,
        ERR_IMAGE = 12,
        ERR_BUFFER_BUSY = 13,
        ERR_BUTTON_STOP = 14,
        ERR_BUTTON_JAM = 15,
        ERR_DOC_IN_ADVANCE = 16,
        ERR_DOC_SHORT = 17,
        ERR_FRANKING = 18
    }

    public enum VxDeviceState
    {
        /// <summary>
        /// States take implicit values in declaration order, from ShutDown = 0 to Locked = 10, so
        /// new states must go after Locked to keep the existing numbers.
        /// </summary>
        ShutDown,
        StartingUp,
        ShuttingDown,
        ChangeParameters,
        ChangingParameters,
        OnLine,
        OffLine,
        StandBy,
        Feeding,
        ExceptionInProgress,
        Locked,
        /// <summary>
        /// Unknown is set to 999, well away from the sequence. NotInitialized below is an alias
        /// with value 0, so ToString on a zero state may return either ShutDown or NotInitialized.
        /// A switch also cannot carry separate case labels for the two.
        /// </summary>
        Unknown = 999,
        /// <summary>
        /// A device that has not been started up reports the shut-down state.
        /// </summary>
        NotInitialized = ShutDown
    }

    public enum VxErrorCode
    {
        /// <summary>
        /// The first block, 0 to 5, starts with VAPI_ERR_NONE = 0, the only member meaning no
        /// error.
        /// </summary>
        VAPI_ERR_NONE = 0,
        VAPI_ERR_ENGINE_LOAD_FAILED = 1,
        VAPI_ERR_FUNCTION_NOT_SUPPORTED = 2,
        VAPI_ERR_INVALID_PARAM = 3,
        VAPI_ERR_INTERNAL = 4,
        VAPI_ERR_DEVICEID = 5,

        /// <summary>
        /// Each block begins with a base value one past the last member of the block before it.
        /// DEVICE_ERR_BASE 286 follows API_ERR_IQA_NOT_ENABLED 285, and USB_ERR_BASE 340 follows
        /// DEVICE_ERR_FRANKING_FAILED 339, so the blocks never overlap. New codes must stay inside
        /// their block's range or the following base moves.
        /// </summary>
        API_ERR_BASE = 256,
        API_ERR_DEVICE_CREATE = 257,
        API_ERR_BRIDGE_THREAD = 258,
        API_ERR_POLLING_THREAD = 259,
        API_ERR_COMPRESSION_THREAD = 260,
        API_ERR_OCR_MANAGER = 261,
        API_ERR_OCR_NOT_ENABLED = 262,
        API_ERR_BUFF_ALLOC = 263,
        API_ERR_NO_USB_PORT_AVAILABLE = 264,
        API_ERR_LOG = 265,
        API_ERR_INVALID_DEV_ID = 266,
        API_ERR_INVALID_DEV_OBJ = 267,
        API_ERR_INVALID_PARAM = 268,
        API_ERR_INVALID_STATE = 269,
        API_ERR_DEVICE = 270,
        API_ERR_USB = 271,
        API_ERR_FPGA_PROGRAMMING = 272,
        API_ERR_E2PROM_WRITE = 273,
        API_ERR_E2PROM_READ = 274,
        API_ERR_SET_TIME_LEDS = 275,
        API_ERR_SET_GAINS = 276,
        API_ERR_SET_OFFSETS = 277,
        API_ERR_SERIAL_PORT = 278,
        API_ERR_SEND_SERIAL_COMMAND = 279,
        API_ERR_NOT_AVAILABLE_DEVICE = 280,
        API_ERR_TRANSFER_THREAD = 281,
        API_ERR_INTERNAL = 282,
        API_ERR_IQA = 283,
        API_FUNCTION_NOT_IMPLEMENTED = 284,
        API_ERR_IQA_NOT_ENABLED = 285,
        
        
        DEVICE_ERR_BASE = 286,
        DEVICE_ERR_UNKNOWN_SORTER_ERROR = 287,
        DEVICE_ERR_USB = 288,
        DEVICE_ERR_USB_RX_CRC = 289,
        DEVICE_ERR_WAIT_FEED_DONE_TIMEOUT = 290,
        DEVICE_ERR_WAIT_LAST_DOC_POCKETED_TIMEOUT = 291,
        DEVICE_ERR_READ_SORTER_STATUS = 292,
        DEVICE_ERR_SORTER_ERROR_PENDING = 293,
        DEVICE_ERR_COMMUNICATION_FAILURE = 294,
        DEVICE_ERR_FEED_FAILURE = 295,
        DEVICE_ERR_FULL_POCKET = 296,
        DEVICE_ERR_SAFETY = 297,
        DEVICE_ERR_GET_LAST_DOC_POCKETED_ID = 298,
        DEVICE_ERR_FEED_DOCUMENT = 299,
        DEVICE_ERR_TRACK_NOT_CLEAR = 300,
        DEVICE_ERR_SET_POCKET = 301,
        DEVICE_ERR_GET_LAST_DOC_ID = 302,
        DEVICE_ERR_READ_MICR_SIZE = 303,
        DEVICE_ERR_READ_MICR_WAVEFORM_CHUNK = 304,
        DEVICE_ERR_DIFFERENT_MICR_SIZE = 305,
        DEVICE_ERR_MICR_BUFFER_OVERFLOW = 306,
        DEVICE_ERR_MICR_READING = 307,
        DEVICE_ERR_ACQUISITION_FAILED = 308,
        DEVICE_ERR_COMPRESSION_ERR = 309,
        DEVICE_ERR_READ_ERROR = 310,
        DEVICE_ERR_CREATE_COMPENSATION_TABLES = 311,
        DEVICE_ERR_ID_CARD = 312,
        DEVICE_ERR_DEVICE_ENABLING = 313,
        DEVICE_ERR_LOADING_OCR = 314,
        DEVICE_ERR_CONNECTION_TIMEOUT = 315,
        DEVICE_ERR_FEEDER_EMPTY = 316,
        DEVICE_ERR_FREE_TRACK_FAILED = 317,
        DEVICE_ERR_SOFTWARE_OVERLOAD = 318,
        DEVICE_ERR_STANDBY = 319,
        DEVICE_ERR_NOT_COMPATIBLE_FW = 320,
        DEVICE_ERR_INVALID_SEND_PRINTER = 321,
        DEVICE_ERR_UNSUPPORTED_ID_CARD = 322,
        DEVICE_ERR_INVALID_PARAMETERS = 323,
        DEVICE_ERR_FEEDER_LIMIT = 324,
        DEVICE_ERR_WAITING_FEEDER_EMPTY = 325,
        DEVICE_ERR_FEEDER_LIMIT_RESET = 326,
        DEVICE_ERR_NOT_AVAILABLE_MAX_DPM = 327,
        DEVICE_ERR_NOT_CALIBRATED_IMAGE = 328,
        DEVICE_ERR_UPGRADE_UNSUCCESSFUL = 329,
        DEVICE_ERR_NO_PREREQUISITE_FOR_UPGRADE = 330,
        /// <summary>
        /// No member has the value 331 or 332, so a raw code of either casts to an unnamed
        /// VxErrorCode and prints as the number.
        /// </summary>
        DEVICE_ERR_BUTTON_STOP = 333,
        DEVICE_ERR_BUTTON_JAM = 334,
        DEVICE_ERR_INVALID_STATE = 335,
        DEVICE_ERR_DEFAULT_POCKET = 336,
        DEVICE_ERR_US_DFD_SELF_TEST = 337,
        DEVICE_ERR_MISSING_FRANKING = 338,
        DEVICE_ERR_FRANKING_FAILED = 339,
        
        USB_ERR_BASE = 340,
        USB_ERR_INVALID_DEVICE_NAME = 341,
        USB_ERR_OPEN_DRIVER = 342,
        USB_ERR_CLOSE_DRIVER = 343,
        USB_ERR_GET_PIPE_INFO = 344,
        USB_ERR_GET_DEVICE_DESCRIPTOR = 345,
        USB_ERR_DEVICE_IO_CONTROL = 346,
        USB_ERR_WRITE_BULK = 347,
        USB_ERR_READ_BULK = 348,
        USB_ERR_WRITE_CONTROL = 349,
        USB_ERR_READ_CONTROL = 350,
        USB_ERR_GET_LINK_STATE = 351,
        USB_ERR_SEND_LINK_MESSAGE = 352,
        USB_ERR_RECEIVE_LINK_MESSAGE = 353,
        USB_ERR_PROGRAM_FPGA = 354,
        USB_ERR_CHECK_FPGA = 355,
        USB_ERR_WRITE_E2PROM = 356,
        USB_ERR_READ_E2PROM = 357,
        USB_ERR_SET_TIME_LEDS = 358,
        USB_ERR_SET_GAINS = 359,
        USB_ERR_SET_OFFSETS = 360,
        USB_ERR_WRITE_DMA_BULK = 361,
        USB_ERR_READ_DMA_BULK_PARAM = 362,
        USB_ERR_READ_DMA_BULK_SETUP = 363,
        USB_ERR_READ_DMA_BULK_PHASE1 = 364,
        USB_ERR_READ_DMA_BULK_PHASE2 = 365,
        USB_ERR_READ_DMA_BULK_CLEAR = 366,
        USB_ERR_READ_ID_CARD = 367,
        USB_ERR_WRITE_ID_CARD = 368,
        USB_ERR_SET_DPM = 369,
        USB_INVALID_PARAM = 370,
        USB_INVALID_DEVICE = 371,
        USB_SYSTEM_ERROR = 372,
        USB_ERR_DEVICE_NOT_CONNECTED = 373,
        USB_ERR_INTERNAL_ERROR = 374
    }

    public enum VxCharSet
    {
        /// <summary>
        /// Character sets are numbered densely from 0 to 11 in declaration order.
        /// </summary>
        VAPI_ANSI_CHARSET = 0,
        VAPI_BALTIC_CHARSET = 1,
        VAPI_CHINESE_CHARSET = 2,
        VAPI_DEFAULT_CHARSET = 3,
        VAPI_EASTEUROPE_CHARSET = 4,
        VAPI_GREEK_CHARSET = 5,
        VAPI_OEM_CHARSET = 6,
        VAPI_CYRILLIC_CHARSET = 7,
        VAPI_TURKISH_CHARSET = 8,
        VAPI_ARABIC_CHARSET = 9,
        VAPI_HEBREW_CHARSET = 10,
        VAPI_THAI_CHARSET = 11
    }


    /// <summary>
    /// Device type ids of VxDevice.DeviceType, with the values of MvxApi.DEVICE_*.
    /// </summary>
    public enum VxDeviceTypes
    {
        MyVisionX = MvxApi.DEVICE_MYVISIONX,
        VisionX = MvxApi.DEVICE_VISIONX,
        VisionS = MvxApi.DEVICE_VISIONS,
        IDeal = MvxApi.DEVICE_IDEAL,
        WIDeal = MvxApi.DEVICE_WIDEAL,
        /// <summary>
        /// ImageProcessor has no MvxApi constant of its own. Its value is derived as WIDeal's value
        /// plus one, so it moves whenever MvxApi.DEVICE_WIDEAL changes.
        /// </summary>
        ImageProcessor = MvxApi.DEVICE_WIDEAL + 1
    }

    /// <summary>
    /// Models reported by the DEVICE_FEATURE_MODELE feature, with the values of MvxApi.DEVICE_*.
    /// </summary>
    public enum VisionXModel
    {
        /// <summary>
        /// Each model shares its number with the matching VxDeviceTypes member, since both read the
        /// same MvxApi.DEVICE_* constants, so casting a VxDeviceTypes value to VisionXModel keeps
        /// the device. The exception is ImageProcessor, which has no model here.
        /// </summary>
        MYVX = MvxApi.DEVICE_MYVISIONX,
        VX = MvxApi.DEVICE_VISIONX,
        VS = MvxApi.DEVICE_VISIONS,
        ID = MvxApi.DEVICE_IDEAL,
        WID = MvxApi.DEVICE_WIDEAL
    }

    /// <summary>
    /// Printer types reported by the DEVICE_FEATURE_PRINTER feature; Unknown is a device without printer.
    /// </summary>
    public enum VisionXPrintType
    {
        /// <summary>
        /// All three printer types come from MvxApi.VisionPrinterType, so a device reporting a
        /// disabled printer maps to Unknown.
        /// </summary>
        Unknown = MvxApi.VisionPrinterType.DEVICE_PRINTER_DISABLED,
        SingleLine = MvxApi.VisionPrinterType.DEVICE_PRINTER_SINGLE_LINE,
        Agp = MvxApi.VisionPrinterType.DEVICE_PRINTER_AGP
    }

    /// <summary>
    /// Image color depths of VxImageProperties.ColorDepth.
    /// </summary>
    public enum COLOR
    {
        /// <summary>
        /// The values equal the bits per pixel, 1 for binary and 8 for 256 levels.
        /// VxImageProperties.ColorDepth is a uint, so code must cast between it and this enum.
        /// </summary>
        COLOR_BIN = 1,
        COLOR_256 = 8
    }

    public enum SMART_IMAGE_COLOR
    {
        /// <summary>
        /// This enum has a single member at 0, so its default value is that member.
        /// </summary>
        SMART_IMAGE_COLOR_256_NOT_USED = 0
    }

    /// <summary>
    /// Image formats of VxImageProperties.Format; NONE is MvxApi.FORMAT_NONE.
    /// </summary>
    public enum SMART_IMAGE_TYPE
    {
        SMART_IMAGE_NONE = MvxApi.FORMAT_NONE,
        /// <summary>
        /// SMART_IMAGE_NONE follows MvxApi.FORMAT_NONE, while SMART_IMAGE_TIFF_G4 is the literal 3.
        /// A change to the MvxApi constant moves NONE but leaves TIFF_G4 where it is.
        /// </summary>
        SMART_IMAGE_TIFF_G4 = 3
    }

    /// <summary>
    /// Image paging of VxImageProperties.Paging.
    /// </summary>
    public enum SMART_IMAGE_PAGING
    {
        /// <summary>
        /// The same mix applies here: DONT_CARE tracks MvxApi.PAGING_ONLY_SINGLE, while PAGE1 is
        /// the literal 1. If that constant were ever 1, the two members would become aliases.
        /// </summary>
        SMART_IMAGE_DONT_CARE = MvxApi.PAGING_ONLY_SINGLE,
        SMART_IMAGE_PAGE1 = 1
    }

    #endregion
}
