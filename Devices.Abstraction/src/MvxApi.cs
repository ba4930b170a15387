/*
 * Collects the numeric codes of a native sorter API so managed code can pass and compare them
 * without literal numbers. The codes cover message identifiers, engine types, printer, MICR, feed
 * and image settings, feature and device identifiers, sorter parameter ranges, device states and
 * error codes. The class holds only constants and one nested enum, so it has no state and no call
 * order of its own. Many of its groups carry the same numbers as enums in Abstraction.cs, which
 * lets a code be cast between the two. MvxFont fixes the native memory layout of an inkjet font
 * description.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    using System;
    using System.Runtime.InteropServices;
    using System.Drawing;

    public static class MvxApi
    {
        #region "Constants"

        //========================
        // Windows Message

        private const int WM_APP = 0x8000;
        /// <summary>
        /// WM_APP starts the Windows message range reserved for application use, so WM_SORTER_API
        /// is 0x8000 + 10 = 0x800A, which is 32778.
        /// </summary>
        public const int WM_SORTER_API = WM_APP + 10;

        //========================
        // API Errors

        public const int VAPI_ERR_NONE = 0;

        //========================
        // VAPI_Init Types

        public const int VAPI_ENGINE_BASE = 0x0000;
        /// <summary>
        /// Engine types count up from VAPI_ENGINE_BASE (0), giving 0 for VX through 4 for VXA4;
        /// changing the base would shift all five together.
        /// </summary>
        public const int VAPI_ENGINE_VX = VAPI_ENGINE_BASE + 0;
        public const int VAPI_ENGINE_VS = VAPI_ENGINE_BASE + 1;
        public const int VAPI_ENGINE_ID = VAPI_ENGINE_BASE + 2;
        public const int VAPI_ENGINE_WI = VAPI_ENGINE_BASE + 3;
        public const int VAPI_ENGINE_VXA4 = VAPI_ENGINE_BASE + 4; //For MyvisionXA4

        //========================
        // Messages

        public const int WMPAR_DEVICE_CONNECTED = 0x00;
        /// <summary>
        /// Codes run from 0x00 to 0x0A, then SET_DOWNSTREAM_OPTIONS takes 0x0C; 0x0B has no name
        /// here.
        /// </summary>
        public const int WMPAR_DEVICE_DISCONNECTED = 0x01;
        public const int WMPAR_SORTER_NEW_DOCUMENT = 0x02;
        public const int WMPAR_SORTER_MICR_AVAILABLE = 0x03;
        public const int WMPAR_SORTER_SET_ITEM_OUTPUT = 0x04;
        public const int WMPAR_SORTER_DOCUMENT_INSIDE_POCKET = 0x05;
        public const int WMPAR_SORTER_EXCEPTION = 0x06;
        public const int WMPAR_IMAGES_READY = 0x07;
        public const int WMPAR_SNIPPETS_READY = 0x08;
        public const int WMPAR_DOC_COMPLETED = 0x09;
        public const int WMPAR_STANDBY = 0x0A;
        public const int WMPAR_SET_DOWNSTREAM_OPTIONS = 0x0C;
        //========================
        // Printer Types

        public const int PRINTER_ENABLE_LEADING_EDGE = 1;
        public const int PRINTER_AGP_QUALITY_NORMAL = 0;

        // Printer types TS400
        public const int PRINTER_ENABLE_SMART_JET = (1 << 16);

        // SB500
        public const int PRINTER_DISABLE = 0;
        /// <summary>
        /// A distance in millimetres, unlike the unitless flag values around it.
        /// </summary>
        public const int FRANKING_START_POSITION_MM = 20;

        //========================
        // MICR to upstream

        public const int FORMAT_NONE = 0;
        public const int FORMAT_GIV = 1;
        public const int FORMAT_JPEG = 2;
        public const int PAGING_ONLY_SINGLE = 0;

        /// <summary>
        /// Feed sources are uint while FeedMode is int-based, so a comparison needs an explicit
        /// cast; for example, (uint)FeedMode.Drop equals DROP_FEED, which is 1.
        /// </summary>
        public const uint HOPPER_FEED = 0x00;
        public const uint DROP_FEED = 0x01;

        /// <summary>
        /// Values 0 to 5 match the MicrFont enum one to one, and each is a complete code passed as
        /// a single value.
        /// </summary>
        public const uint MICR_FONT_CMC7 = 0x00;
        public const uint MICR_FONT_E13B = 0x01;
        public const uint MICR_FONT_AUTO = 0x02;
        public const uint MICR_FONT_E13B_OCR = 0x03;
        public const uint MICR_FONT_CMC7_OCR = 0x04;
        public const uint MICR_FONT_AUTO_OCR = 0x05;

        //========================
        // Micr Acc Format

        public const int SPACES_NONE = 0;
        public const int SPACES_ONE = 1;
        public const int SPACES_ALL = 2;

        //========================
        // Misc.        

        public const int MVX_SN_SIZE = 11;

        /// <summary>
        /// These API-level error numbers are a separate set from the DEVICE_ERR_ codes below.
        /// API_ERR_USB is 15 while DEVICE_ERR_USB is 2, so the two sets cannot be compared with
        /// each other.
        /// </summary>
        public const int API_ERR_USB = 15;
        public const int API_ERR_DEVICE = 14;

        //========================
        // Device Features

        public const int DEVICE_FEATURE_DEVICE_TYPE = 0;
        /// <summary>
        /// These identifiers hold the same positions as the DeviceFeature members of the same
        /// names: 11, 13 and 36. FRANKING is 44.
        /// </summary>
        public const int DEVICE_FEATURE_MICR_OCR_E13B = 11;
        public const int DEVICE_FEATURE_PRINTER_TYPE = 13;
        public const int DEVICE_FEATURE_SMART_JET = 36;
        public const int DEVICE_FEATURE_FRANKING = 44;

        public const int DEVICE_FEATURE_NO = 0;
        public const int DEVICE_FEATURE_YES = 1;

        /// <summary>
        /// A nested enum among int constants, so an int result needs a cast before it can be
        /// compared with these members.
        /// </summary>
        public enum VisionPrinterType
        {
            DEVICE_PRINTER_DISABLED = 0,
            DEVICE_PRINTER_SINGLE_LINE = 1,
            DEVICE_PRINTER_AGP = 2
        }

        /// <summary>
        /// Device identifiers 0 to 4 use the same numbers as the VAPI_ENGINE_ constants but pair
        /// them with different names: DEVICE_VISIONX is 1 while VAPI_ENGINE_VX is 0.
        /// </summary>
        public const int DEVICE_MYVISIONX = 0;
        public const int DEVICE_VISIONX = 1;
        public const int DEVICE_VISIONS = 2;
        public const int DEVICE_IDEAL = 3;
        public const int DEVICE_WIDEAL = 4;

        //========================
        // Sorter Parameters
        public const ushort SORTER_PARAM_DOUBLE_FEED_DETECTION_ENABLE = 0;
        //Power
        public const ushort SORTER_PARAM_POWER_FOR_DOUBLE_FEED_DETECTION = 1;
        /// <summary>
        /// Each sorter parameter has an id from 0 to 3. The tunable ones also have DEFAULT, MIN and
        /// MAX values that fit the ushort usDefault, usMin and usMax fields of AParameter. Power
        /// defaults to 5 within the range 2 to 8.
        /// </summary>
        public const ushort SORTER_PARAM_POWER_FOR_DOUBLE_FEED_DETECTION_DEFAULT = 5;
        public const ushort SORTER_PARAM_POWER_FOR_DOUBLE_FEED_DETECTION_MIN = 2;
        public const ushort SORTER_PARAM_POWER_FOR_DOUBLE_FEED_DETECTION_MAX = 8;
        //Delay
        public const ushort SORTER_PARAM_DELAY_FOR_DOUBLE_FEED_DETECTION = 2;
        /// <summary>
        /// Delay defaults to 50 within the range 10 to 150.
        /// </summary>
        public const ushort SORTER_PARAM_DELAY_FOR_DOUBLE_FEED_DETECTION_DEFAULT = 50;
        public const ushort SORTER_PARAM_DELAY_FOR_DOUBLE_FEED_DETECTION_MIN = 10;
        public const ushort SORTER_PARAM_DELAY_FOR_DOUBLE_FEED_DETECTION_MAX = 150;
        //Confidence
        public const ushort SORTER_PARAM_CONFIDENCE_FOR_DOUBLE_FEED_DETECTION = 3;
        /// <summary>
        /// Confidence defaults to 7 within the range 2 to 10. The enable parameter, id 0, has no
        /// range constants.
        /// </summary>
        public const ushort SORTER_PARAM_CONFIDENCE_FOR_DOUBLE_FEED_DETECTION_DEFAULT = 7;
        public const ushort SORTER_PARAM_CONFIDENCE_FOR_DOUBLE_FEED_DETECTION_MIN = 2;
        public const ushort SORTER_PARAM_CONFIDENCE_FOR_DOUBLE_FEED_DETECTION_MAX = 10;

        //========================
        // Sorter States

        public const uint PRT_SRC_FILE = 0x00;
        /// <summary>
        /// The PRT_SRC_ values name print sources (0 and 1), not device states, even though they
        /// share numbers with DEVICE_STATE_ShutDown and StartingUp.
        /// </summary>
        public const uint PRT_SRC_MEM_PTR = 0x01;

        /// <summary>
        /// UNKNOWN is 99, outside the 0x00 to 0x0A run. DeviceState uses 999 and DeviceStates uses
        /// 255 for the same case, so this is the one state code that does not cast straight across.
        /// </summary>
        public const uint DEVICE_STATE_UNKNOWN = 99;
        public const uint DEVICE_STATE_ShutDown = 0x00;
        public const uint DEVICE_STATE_StartingUp = 0x01;
        public const uint DEVICE_STATE_ShuttingDown = 0x02;
        public const uint DEVICE_STATE_ChangeParameters = 0x03;
        public const uint DEVICE_STATE_ChangingParameters = 0x04;
        public const uint DEVICE_STATE_OnLine = 0x05;
        public const uint DEVICE_STATE_OffLine = 0x06;
        public const uint DEVICE_STATE_StandBy = 0x07;
        public const uint DEVICE_STATE_Feeding = 0x08;
        public const uint DEVICE_STATE_ExceptionInProgress = 0x09;
        public const uint DEVICE_STATE_Locked = 0x0A;

        //========================
        // Sorter Errors

        //---- common device errors ----------------------------------------------
        public const uint DEVICE_ERR_NONE = 0;
        /// <summary>
        /// Codes 0 to 41 run without gaps and equal the Error_DEVICE members of the same names.
        /// </summary>
        public const uint DEVICE_ERR_UNKNOWN_SORTER_ERROR = 1;
        public const uint DEVICE_ERR_USB = 2;
        public const uint DEVICE_ERR_USB_RX_CRC = 3;
        public const uint DEVICE_ERR_WAIT_FEED_DONE_TIMEOUT = 4;
        public const uint DEVICE_ERR_WAIT_LAST_DOC_POCKETED_TIMEOUT = 5;
        public const uint DEVICE_ERR_READ_SORTER_STATUS = 6;
        public const uint DEVICE_ERR_SORTER_ERROR_PENDING = 7;
        public const uint DEVICE_ERR_COMMUNICATION_FAILURE = 8;
        public const uint DEVICE_ERR_FEED_FAILURE = 9;
        public const uint DEVICE_ERR_FULL_POCKET = 10;
        public const uint DEVICE_ERR_SAFETY = 11;
        public const uint DEVICE_ERR_GET_LAST_DOC_POCKETED_ID = 12;
        public const uint DEVICE_ERR_FEED_DOCUMENT = 13;
        public const uint DEVICE_ERR_TRACK_NOT_CLEAR = 14;
        public const uint DEVICE_ERR_SET_POCKET = 15;
        public const uint DEVICE_ERR_GET_LAST_DOC_ID = 16;
        public const uint DEVICE_ERR_READ_MICR_SIZE = 17;
        public const uint DEVICE_ERR_READ_MICR_WAVEFORM_CHUNK = 18;
        public const uint DEVICE_ERR_DIFFERENT_MICR_SIZE = 19;
        public const uint DEVICE_ERR_MICR_BUFFER_OVERFLOW = 20;
        public const uint DEVICE_ERR_MICR_READING = 21;
        public const uint DEVICE_ERR_ACQUISITION_FAILED = 22;
        public const uint DEVICE_ERR_COMPRESSION_ERR = 23;
        public const uint DEVICE_ERR_READ_ERROR = 24;
        public const uint DEVICE_ERR_CREATE_COMPENSATION_TABLES = 25;
        public const uint DEVICE_ERR_ID_CARD = 26;
        public const uint DEVICE_ERR_DEVICE_ENABLING = 27;
        public const uint DEVICE_ERR_LOADING_OCR = 28;
        public const uint DEVICE_ERR_CONNECTION_TIMEOUT = 29;
        public const uint DEVICE_ERR_FEEDER_EMPTY = 30;
        public const uint DEVICE_ERR_FREE_TRACK_FAILED = 31;
        public const uint DEVICE_ERR_SOFTWARE_OVERLOAD = 32;
        public const uint DEVICE_ERR_STANDBY = 33;
        public const uint DEVICE_ERR_NOT_COMPATIBLE_FW = 34;
        public const uint DEVICE_ERR_INVALID_SEND_PRINTER = 35;
        public const uint DEVICE_ERR_UNSUPPORTED_ID_CARD = 36;
        public const uint DEVICE_ERR_INVALID_PARAMETERS = 37;
        public const uint DEVICE_ERR_FEEDER_LIMIT = 38;
        public const uint DEVICE_ERR_WAITING_FEEDER_EMPTY = 39;
        public const uint DEVICE_ERR_FEEDER_LIMIT_RESET = 40;
        public const uint DEVICE_ERR_NOT_AVAILABLE_MAX_DPM = 41;

        /// <summary>
        /// Sits apart from the contiguous 0 to 41 run, at 53.
        /// </summary>
        public const uint DEVICE_ERR_FRANKING_FAILED = 53;

        #endregion
    }

    /// <summary>
    /// This structure defines a font style and measures for a bitmap to be printed on a document in the Inkjet Device.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvxFont
    {
        /// <summary>
        /// Sequential layout keeps native field order. height and width are 4-byte ints, the
        /// FontWeight and FontFamily enums marshal as 4-byte ints, and the bools marshal as 4-byte
        /// BOOLs by default.
        /// </summary>
        public int height;
        public int width;
        public FontWeight weight;
        public bool italic;
        public bool underline;
        public VxCharSet characterSet;
        public FontFamily characterFamily;

        /// <summary>
        /// ByValArray embeds exactly 256 one-byte elements inline, with each char narrowed to a
        /// single byte. Allocate the managed array as new char[256], because a shorter array fails
        /// to marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256, ArraySubType = UnmanagedType.I1)]
        public Char[] faceName;
    }
}
