/*
 * Declares the device-neutral vocabulary shared by scanner drivers and their callers: enums for
 * states, errors, messages, features, image and MICR options, plain data structs for device
 * information and snippets, and the delegate types that event subscribers implement. Nothing here
 * holds state or runs logic. The numbers matter only where they are cast to or from the codes of a
 * native API, and several enums keep the same numbers as the matching MvxApi constants so those
 * casts line up. DeviceState and DeviceStates describe the same states; they agree on 0 to 10 and
 * differ only in their Unknown value.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    using System;

    /// <summary>
    /// The magnitude of a color gradation, indicating the number of color shades to use when converting an image
    /// from color to grayscale. The default is 256 shades of gray. Other indications are: 16 or 64 shades of gray.
    /// </summary>
    public enum ColorDepth
    {
        /// <summary>
        /// 16 shades of gray
        /// </summary>
        level16 = 16,

        /// <summary>
        /// 64 shades of gray
        /// </summary>
        level64 = 64,

        /// <summary>
        /// 256 shades of gray
        /// </summary>
        level256 = 256
    }

    /// <summary>
    /// Some of the communications errors are defined here.
    /// </summary>
    public enum CommErrorCodes
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a member; a zero result cast to this enum prints as 0
        /// rather than as a name.
        /// </summary>
        ERR_CHECKSUM = 1,
        ERR_UNKNOWN_CMD = 2,
        ERR_INVALID_CMD = 3,
        ERR_DOC_ID = 4,
        ERR_POCKET = 5,
        ERR_SOURCE = 6,
        ERR_PREV_POCKET = 7,
        ERR_PARAM = 8
    }

    /// <summary>
    /// Information about the device.
    /// </summary>
    public struct DeviceInfo
    {
        #region Public Constants

        /// <summary>
        /// ByValTStr reserves a fixed 11-character inline buffer that includes the terminating
        /// null, so at most 10 characters arrive; the size equals MvxApi.MVX_SN_SIZE. With no
        /// StructLayout attribute the struct keeps the default sequential layout, and each bool
        /// field below marshals as a 4-byte BOOL unless it is declared otherwise.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 11)]
        public string SerialNumber;
        /// <summary>
        /// FeederLimit, MaxDPM and InkjetLines are single bytes, so each value lies between 0 and
        /// 255.
        /// </summary>
        public byte FeederLimit;
        public byte MaxDPM;
        public bool MicrE13B;
        public bool MicrCMC7;
        public bool MicrAUTO;
        public bool Inkjet;
        public bool InkjetMultiline;
        public bool InkjetGraphic;
        public byte InkjetLines;
        public bool ImageFront;
        public bool ImageFrontClr;
        public bool ImageFrontDropOut;
        public bool ImageRear;
        public bool ImageRearClr;
        public bool ImageRearDropOut;
        public bool OcrAB;
        public bool OcrMicr;
        public bool OcrBarcode1D;
        public bool OcrBarcode2D;

        #endregion
    }

    /// <summary>
    /// Defines the style of the font as well as the decoration.  This enumeration is used for printing on the 
    /// inkjet device (TS400).
    /// </summary>
    public enum FontWeight
    {
        /// <summary>
        /// MvxFont.weight holds this enum, and it marshals there as a 4-byte int.
        /// </summary>
        VAPI_NORMAL_WEIGHT      = 0,
        VAPI_BOLD_WEIGHT        = 1
    }

    /// <summary>
    /// Defines the family of fonts. This enumeration is used for printing on the inkjet device (TS400).
    /// </summary>
    public enum FontFamily
    {
        /// <summary>
        /// Members are numbered 0 to 5 in declaration order, and MvxFont.characterFamily stores one
        /// of them.
        /// </summary>
        VAPI_FAMILY_NONE        = 0,
        VAPI_FAMILIY_DECORATIVE = 1,
        VAPI_FAMILY_ROMAN       = 2,
        VAPI_FAMILY_SCRIPT      = 3,
        VAPI_FAMILY_SWISS       = 4,
        VAPI_FAMILY_MODERN      = 5
    }

    /// <summary>
    /// A device exception.
    /// </summary>
    public enum ErrorClasses
    {
        /// <summary>
        /// Only ERR_GENERAL has an explicit number; the rest follow implicitly, so ERR_COMM is 1
        /// and ERR_TRANSPORT is 4. Inserting a member shifts every later value.
        /// </summary>
        ERR_GENERAL = 0,
        ERR_COMM,
        ERR_INIT,
        ERR_PERIPHERAL,
        ERR_TRANSPORT
    }

    /// <summary>
    /// Possible errors that can happen in a deice.
    /// </summary>
    public enum Error_DEVICE
    {
        /// <summary>
        /// Members after NONE are numbered implicitly in declaration order, so each value depends
        /// on position: UNKNOWN_SORTER_ERROR is 1, USB is 2 and NOT_AVAILABLE_MAX_DPM is 41, the
        /// same numbers as the MvxApi DEVICE_ERR_ constants of those names. Reordering or inserting
        /// a member changes every value after it.
        /// </summary>
        NONE                            = 0,
        UNKNOWN_SORTER_ERROR,
        USB,
        USB_RX_CRC,
        WAIT_FEED_DONE_TIMEOUT,
        WAIT_LAST_DOC_POCKETED_TIMEOUT,
        READ_SORTER_STATUS,
        SORTER_ERROR_PENDING,
        COMMUNICATION_FAILURE,
        FEED_FAILURE,
        FULL_POCKET,
        SAFETY,
        GET_LAST_DOC_POCKETED_ID,
        FEED_DOCUMENT,
        TRACK_NOT_CLEAR,
        SET_POCKET,
        GET_LAST_DOC_ID,
        READ_MICR_SIZE,
        READ_MICR_WAVEFORM_CHUNK,
        DIFFERENT_MICR_SIZE,
        MICR_BUFFER_OVERFLOW,
        MICR_READING,
        ACQUISITION_FAILED,
        COMPRESSION_ERR,
        READ_ERROR,
        CREATE_COMPENSATION_TABLES,
        ID_CARD,
        DEVICE_ENABLING,
        LOADING_OCR,
        CONNECTION_TIMEOUT,
        FEEDER_EMPTY,
        FREE_TRACK_FAILED,
        SOFTWARE_OVERLOAD,
        STANDBY,
        NOT_COMPATIBLE_FW,
        INVALID_SEND_PRINTER,
        UNSUPPORTED_ID_CARD,
        INVALID_PARAMETERS,
        FEEDER_LIMIT,
        WAITING_FEEDER_EMPTY,
        FEEDER_LIMIT_RESET,
        NOT_AVAILABLE_MAX_DPM,
        NOT_CALIBRATED_IMAGE,
        UPGRADE_UNSUCCESSFUL,
        NO_PREREQUISITE_FOR_UPGRADE,
        PAPER_JAM,
        FRANKING_FAILED,
        LENGTH,
        MISSING_INK_CARTRIDGE
    }

    /// <summary>
    /// Values 0 to 10 equal the MvxApi DEVICE_STATE_ constants of the same names, so a raw state
    /// code in that range casts straight to a member. Unknown is 999 here, while MvxApi uses 99 and
    /// DeviceStates uses 255.
    /// </summary>
    public enum DeviceState
    {
        ShutDown                        = 0,
        StartingUp                      = 1,
        ShuttingDown                    = 2,
        ChangeParameters                = 3,
        ChangingParameters              = 4,
        OnLine                          = 5,
        OffLine                         = 6,
        StandBy                         = 7,
        Feeding                         = 8,
        ExceptionInProgress             = 9,
        Locked                          = 10,
        Unknown                         = 999
    }

    /// <summary>
    /// Values 0 to 6 equal the MvxApi WMPAR_ constants of the same names. From 7 on the numbers
    /// differ: IMAGES_READY is 8 here but WMPAR_IMAGES_READY is 7, so codes above 6 must be matched
    /// by name, not by cast.
    /// </summary>
    public enum DeviceMessage
    {
        DEVICE_CONNECTED                = 0,
        DEVICE_DISCONNECTED             = 1,
        SORTER_NEW_DOCUMENT             = 2,
        SORTER_MICR_AVAILABLE           = 3,
        SORTER_SET_ITEM_OUTPUT          = 4,
        SORTER_DOCUMENT_INSIDE_POCKET   = 5,
        SORTER_EXCEPTION                = 6,
        SET_DOWNSTREAM_OPTIONS          = 7,
        IMAGES_READY                    = 8,
        SNIPPETS_READY                  = 9,
        DOC_COMPLETED                   = 10,
        STANDBY                         = 11,
        DEVICE_SWIPE_DETECTED           = 12
    }

    /// <summary>
    /// Each delegate takes one event object and returns nothing. IDevice, IScanner and ISwipe
    /// declare their events with these types, so a handler has to match one of these signatures.
    /// </summary>
    public delegate void DeviceEventDelegate(Events.DeviceEvent deviceEvent);

    public delegate void DeviceErrorDelegate(Events.DeviceErrorEvent deviceErrorEvent);

    public delegate void DeviceSwipeEventDelegate(Events.DeviceSwipeEvent deviceSwipeEvent);

    public delegate void DeviceMicrDelegate(Events.DeviceMicrEvent deviceMicrEvent);

    public delegate void DeviceImageDelegate(Events.DeviceImageEvent deviceImageEvent);


    public enum InitErrorCodes
    {
        ERR_INIT_PHOTOS = 1
    }

    /// <summary>
    /// Numbered implicitly from GENERAL = 0 through MOTOR = 14 in declaration order.
    /// </summary>
    public enum PeripheralCode
    {
        GENERAL = 0,
        COMMUNICATION,
        READER_MODULE,
        ENCODER_MODULE,
        SORTER_MODULE,
        MICR_DEVICE,
        IMAGE,
        PRINTER1,
        PRINTER2,
        ENCODING_DEVICE,
        IMAGE2,
        DROP_STATION,
        OCR,
        BARCODE,
        MOTOR
    }

    public enum PeripheralErrorCodes
    {
        ERR_OPENED_COVER = 1
    }

    /// <summary>
    /// Implicit numbering from 0 makes each member's position its code: MICR_OCR_E13B is 11,
    /// PRINTER_TYPE 13, SMART_JET 36 and CARDS 43. The first three match the MvxApi DEVICE_FEATURE_
    /// constants; MvxApi.DEVICE_FEATURE_FRANKING is 44 and has no member here.
    /// </summary>
    public enum DeviceFeature
    {
        DEVICE_FEATURE_DEVICE_TYPE = 0,
        DEVICE_FEATURE_SN,
        DEVICE_FEATURE_SN_IDCARD,
        DEVICE_FEATURE_EXTERNAL_IDCARD,
        DEVICE_FEATURE_SN_EXTERNAL_IDCARD,
        DEVICE_FEATURE_DPM,
        DEVICE_FEATURE_FEEDER_LIMIT,
        DEVICE_FEATURE_FEEDER_SD,
        DEVICE_FEATURE_MICR_E13B,
        DEVICE_FEATURE_MICR_CMC7,
        DEVICE_FEATURE_MICR_AUTO,
        DEVICE_FEATURE_MICR_OCR_E13B,
        DEVICE_FEATURE_MICR_OCR_CMC7,
        DEVICE_FEATURE_PRINTER_TYPE,
        DEVICE_FEATURE_PRINTER_LINES,
        DEVICE_FEATURE_PRINTER_BITMAP,
        DEVICE_FEATURE_PRINTER_BITMAP_HEIGHT,
        DEVICE_FEATURE_IMAGE_FRONT,
        DEVICE_FEATURE_IMAGE_FRONT_FAST_COLOR,
        DEVICE_FEATURE_IMAGE_FRONT_TRUE_COLOR,
        DEVICE_FEATURE_IMAGE_FRONT_FAST_DROPOUT,
        DEVICE_FEATURE_IMAGE_FRONT_DPI,
        DEVICE_FEATURE_IMAGE_FRONT_FAST_DROPOUT_IR,
        DEVICE_FEATURE_IMAGE_REAR,
        DEVICE_FEATURE_IMAGE_REAR_FAST_COLOR,
        DEVICE_FEATURE_IMAGE_REAR_TRUE_COLOR,
        DEVICE_FEATURE_IMAGE_REAR_FAST_DROPOUT,
        DEVICE_FEATURE_IMAGE_REAR_DPI,
        DEVICE_FEATURE_IMAGE_REAR_FAST_DROPOUT_IR,
        DEVICE_FEATURE_OCR_AB,
        DEVICE_FEATURE_OCR_MICR,
        DEVICE_FEATURE_OCR_BARCODE_1D,
        DEVICE_FEATURE_OCR_BARCODE_2D,
        DEVICE_FEATURE_IQA,
        DEVICE_FEATURE_POCKETS,
        DEVICE_FEATURE_ROHS_COMPLIANT,
        DEVICE_FEATURE_SMART_JET,
        DEVICE_FEATURE_MAGCARD,
        DEVICE_FEATURE_OCR_ENGINE,
        DEVICE_FEATURE_BARCODE_1D_ENGINE,
        DEVICE_FEATURE_BARCODE_2D_ENGINE,
        DEVICE_FEATURE_MICR_OCR_ENGINE,
        DEVICE_FEATURE_ULTRASONIC_DFD,
        DEVICE_FEATURE_CARDS
    }

    /// <summary>
    /// Covers the same states as DeviceState under Device-prefixed names, and values 0 to 10
    /// coincide. Unknown is 255, so every value here fits in a byte.
    /// </summary>
    public enum DeviceStates
    {
        DeviceShutDown          = 0,
        DeviceStartingUp        = 1,
        DeviceShuttingDown      = 2,
        DeviceChangeParameters  = 3,
        DeviceChangingParameters = 4,
        DeviceOnLine            = 5,
        DeviceOffLine           = 6,
        DeviceStandBy           = 7,
        DeviceFeeding           = 8,
        DeviceExceptionInProgress = 9,
        DeviceLocked            = 10,
        Unknown                 = 255
    }

    /// <summary>
    /// The side of the document where the endorsement is printed.
    /// </summary>
    public enum EndorsementPosition
    {
        Left                    = 0,
        Right                   = 1
    }

    /// <summary>
    /// None, GIV and JPEG share the values 0, 1 and 2 with MvxApi FORMAT_NONE, FORMAT_GIV and
    /// FORMAT_JPEG; the other members have no matching MvxApi constant.
    /// </summary>
    public enum ImageFormat
    {
        None                    = 0,
        GIV                     = 1,
        JPEG                    = 2,
        BMP                     = 3,
        NativeBmp               = 4,
        BmpColor                = 5,
        JPEGColor               = 6,
        GIV_DropOutRed          = 7,
        GIV_DropOutGreen        = 8,
        GIV_DropOutBlue         = 9
    }

    /// <summary>
    /// Single equals MvxApi.PAGING_ONLY_SINGLE, which is 0.
    /// </summary>
    public enum ImagePaging
    {
        Single                  = 0,
        Multi                   = 1,
        SingleMulti             = 2
    }

    /// <summary>
    /// Hopper and Drop carry the values of MvxApi.HOPPER_FEED and DROP_FEED, but those constants
    /// are uint, so converting between them needs a cast.
    /// </summary>
    public enum FeedMode
    {
        Hopper                  = 0,
        Drop                    = 1
    }

    public enum MicrFont
    {
        CMC7                    = 0,
        E13B                    = 1,
        AUTO                    = 2,
        E13B_OCR                = 3,
        CMC7_OCR                = 4,
        AUTO_OCR                = 5
    }

    /// <summary>
    /// The names pair a rotation in values 0 to 3 (none, 90 counter-clockwise, upside down, 90
    /// clockwise) with an added 4 for a vertical mirror; for example, CW_90_Deg_Rot_VertMir is 3 +
    /// 4 = 7.
    /// </summary>
    public enum SnippetOrientation
    {
        Normal                  = 0,
        CCW_90_Deg_Rot          = 1,
        UpsideDown              = 2,
        CW_90_Deg_Rot           = 3,
        VerticalMirror          = 4,
        CCW_90_Deg_Rot_Vert_Mir = 5,
        UpsideDownVertMirror    = 6,
        CW_90_Deg_Rot_VertMir   = 7
    }

    public enum SnippetColor
    {
        GreyLevel               = 0,
        BlackWhite              = 1,
        Color                   = 2
    }

    /// <summary>
    /// Matches MvxApi SPACES_NONE, SPACES_ONE and SPACES_ALL (0, 1, 2), and All also equals
    /// DccApi.MICR_FORMAT_ALL_SPACES.
    /// </summary>
    public enum Spaces
    {
        None                    = 0,
        One                     = 1,
        All                     = 2
    }

    #region "Snippets"
    /// <summary>
    /// Position and size are unsigned, so a negative offset cannot be stored. Orientation and Color
    /// are plain uints rather than SnippetOrientation and SnippetColor, so those enum values have
    /// to be cast in and out.
    /// </summary>
    public struct Snippet
    {
        public uint Xposition;
        public uint Yposition;
        public uint Width;
        public uint Height;
        public uint Orientation;
        public uint Color;
        public uint Compression;
        public Boolean Millimeters;
    }

    /// <summary>
    /// Pairs one Snippet geometry with two flags, so an entry can be switched on or off without
    /// losing its measurements.
    /// </summary>
    public struct SnippetProperties
    {
        public Boolean Enable;
        public Boolean Front;
        public Snippet Properties;
    }
    #endregion

    #region "Delegates"
    public delegate void HelperCallbackHandler(short DeviceType, string serialNumber, int msgCode);
    #endregion

    #region "Events"

    public delegate void DeviceFormatEndorseTextDelegate(Events.DeviceFormatEndorseTextEvent deviceFormatEndorseTextEvent);
    #endregion

    #region "Manufacturer Features"
    /// <summary>
    /// These values are the keys passed to IManufacturerFeatures.GetFeature and SetFeature, where
    /// the type argument decides the type the value is read or written as.
    /// </summary>
    public enum ManufacturerFeatureType
    {
        DoubleFeedConfidence = 0,
        DoubleFeedPhotoCellPower = 1,
        DoubleFeedTestPosInMillimeters = 2
    }
    #endregion
}
