using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;


namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	/// <summary>
	/// The class that encapsulates all interface functions of the eVision API.
	/// </summary>
	public class VxFunctions
	{
		/// <summary>
		/// Both names are resolved by the loader at call time; a missing native library surfaces as
		/// DllNotFoundException on the first call, not at load.
		/// </summary>
		private const string mvxapi = "VisionAPI";
		/// <summary>
		/// This name is declared but no import in this class binds to it.
		/// </summary>
		private const string mvxhlp = "VisionXApiHelper";

		/// <summary>
		/// Feature ids of GetDeviceFeature, with the values of MvxApi.DEVICE_FEATURE_*.
		/// </summary>
		public enum DeviceFeature
		{
			DEVICE_FEATURE_MODELE = MvxApi.DEVICE_FEATURE_DEVICE_TYPE,
			DEVICE_FEATURE_PRINTER = MvxApi.DEVICE_FEATURE_PRINTER_TYPE,
			DEVICE_FEATURE_FRANKER = MvxApi.DEVICE_FEATURE_FRANKING
		}

		/// <summary>
		/// Parameter ids of SetSorterParameter, with the values of MvxApi.SORTER_PARAM_*.
		/// </summary>
		public enum SorterParameter : ushort
		{
			SORTER_PARAM_ENABLE_DOUBLE_FEED_DETECTION = MvxApi.SORTER_PARAM_DOUBLE_FEED_DETECTION_ENABLE,
			SORTER_PARAM_POWER_FOR_DOUBLE_FEED_DETECTION = MvxApi.SORTER_PARAM_POWER_FOR_DOUBLE_FEED_DETECTION,
			SORTER_PARAM_DELAY_FOR_DOUBLE_FEED_DETECTION = MvxApi.SORTER_PARAM_DELAY_FOR_DOUBLE_FEED_DETECTION,
			SORTER_PARAM_CONFIDENCE_FOR_DOUBLE_FEED_DETECTION_MIN = MvxApi.SORTER_PARAM_CONFIDENCE_FOR_DOUBLE_FEED_DETECTION
		}

		/// <summary>
		/// This function returns a string for the specific error.
		/// </summary>
		/// <param name="errorCode">Error code value, returned by applicable functions.</param>
		/// <param name="errorString">A pointer to a buffer that receives the error string.</param>
		/// <param name="stringLen">The maximum size in chars of the errorString buffer.</param>
		/// <returns>If the function succeeds, the return value is VAPI_SUCCESS.</returns>
		[DllImport(mvxapi, EntryPoint = "VApiGetErrorStringFromCode")]
		public static extern uint VApiGetErrorStringFromCode(uint errorCode, StringBuilder errorString, int stringLen);

		/// <summary>
		/// Returns the VisionX device list managed by eVision API.
		/// </summary>
		/// <param name="pDevList">Device list.</param>
		/// <param name="Length">Max number of devices in the passed device list.</param>
		/// <param name="DetectedDevices">Actual number of connected device.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.
		/// If the list passed is smaller than the number of connected device, 
		/// the function will return a list of device and a the value VAPI_W_DEVICE_LIST_TOO_SMALL warning.</returns>
		[DllImport(mvxapi, EntryPoint = "VApiGetDeviceList")]
		public static extern uint VApiGetDeviceList(ref VxDeviceList pDevList, uint Length, out uint DetectedDevices);
        
		/// <summary>
		/// This function opens the communication with the driver of the VisionXtract device using the serial number
		/// provided and opens the communication channel between the driver and the device.
		/// Opening a VisionXtract causes the device to initialize. The time needed for initialization is about 20 seconds.
		/// It is suggested that the API user test the return value of StartUp to see if the device was successfully initialized.
		/// During the StartUp, the device feed mechanism moves back and forth for several times.
		/// The MICR printer could be tested by inserting MICR test checks in the device. During the StartUp process,
		/// several MICR test checks will be printed along the print path. And dollar amount of the test check 
		/// could be OCRed and sorted into a designated pocket.
		/// </summary>
		/// <param name="serialNumber">Serial number of the device to be initialized. If NULL is passed in, then the first device shows
		/// in the Windows device manager will be the target.</param>
		/// <param name="callback">The callback is a pointer to an application-defined function to be called when certain events occurs.</param>
		/// <param name="deviceId">If the function succeeds, this value is the identifier of the initialized device.
		/// If the function fails, OPERATION_FAILED (0).</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.
		/// While the error codes of the initialization process are scattered in various error code ranges, The eVision API returns only the initialization
		/// related error codes. Similarly, StarUp returns only initialization of peripheral device related events.
		/// Examples of the potential initialization error codes are VAPI_E_DK_OPENING_FILE, VAPI_E_DK_READING_FILE, VAPI_E_DK_OPEN_DEVICE, VAPI_E_MKB_OPEN_DEVICE, 
		/// VAPI_E_MKB_SET_BAUDRATE, VAPI_E_MKB_OPENING_FILE and VAPI_E_CI_OPEN_DEVICE.
		/// The initialization progress is not strictly linear. Various potential paths exist depending on the initialization progress.
		/// However, each device usually has its initialization progress fit into one of the categories of errors.
		/// Therefore, the error code returned from StartUp is usually the root cause for the initialization failure and could be used to identify the problem.</returns>
		[DllImport(mvxapi, EntryPoint = "StartUp")]
		public static extern uint StartUp(String serialNumber, VisionXApiCallbackHandler callback, out uint deviceId);

		/// <summary>
		/// This function opens the communication with the driver of the VisionXtract device using the serial number
		/// provided and opens the communication channel between the driver and the device.
		/// Opening a VisionXtract causes the device to initialize. The time needed for initialization is about 20 seconds.
		/// It is suggested that the API user test the return value of StartUp to see if the device was successfully initialized.
		/// During the StartUp, the device feed mechanism moves back and forth for several times.
		/// The MICR printer could be tested by inserting MICR test checks in the device. During the StartUp process,
		/// several MICR test checks will be printed along the print path. And dollar amount of the test check 
		/// could be OCRed and sorted into a designated pocket.
		/// </summary>
		/// <param name="serialNumber">Serial number of the device to be initialized. If NULL is passed in, then the first device shows
		/// in the Windows device manager will be the target.</param>
		/// <param name="callback">The callback is a pointer to an application-defined function to be called when certain events occurs.</param>
		/// <param name="deviceId">If the function succeeds, this value is the identifier of the initialized device.
		/// If the function fails, OPERATION_FAILED (0).</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.
		/// While the error codes of the initialization process are scattered in various error code ranges, The eVision API returns only the initialization
		/// related error codes. Similarly, StarUp returns only initialization of peripheral device related events.
		/// Examples of the potential initialization error codes are VAPI_E_DK_OPENING_FILE, VAPI_E_DK_READING_FILE, VAPI_E_DK_OPEN_DEVICE, VAPI_E_MKB_OPEN_DEVICE, 
		/// VAPI_E_MKB_SET_BAUDRATE, VAPI_E_MKB_OPENING_FILE and VAPI_E_CI_OPEN_DEVICE.
		/// The initialization progress is not strictly linear. Various potential paths exist depending on the initialization progress.
		/// However, each device usually has its initialization progress fit into one of the categories of errors.
		/// Therefore, the error code returned from StartUp is usually the root cause for the initialization failure and could be used to identify the problem.</returns>
		[DllImport(mvxapi, EntryPoint = "StartUp")]
		public static extern uint StartUp(String serialNumber, IntPtr callback, out uint deviceId);

		/// <summary>
		/// This function opens the communication with the driver of the VisionXtract device using the serial number
		/// provided and opens the communication channel between the driver and the device.
		/// Opening a VisionXtract causes the device to initialize. The time needed for initialization is about 20 seconds.
		/// It is suggested that the API user test the return value of StartUp to see if the device was successfully initialized.
		/// During the StartUp, the device feed mechanism moves back and forth for several times.
		/// The MICR printer could be tested by inserting MICR test checks in the device. During the StartUp process,
		/// several MICR test checks will be printed along the print path. And dollar amount of the test check 
		/// could be OCRed and sorted into a designated pocket.
		/// </summary>
		/// <param name="serialNumber">Serial number of the device to be initialized. If NULL is passed in, then the first device shows
		/// in the Windows device manager will be the target.</param>
		/// <param name="callback">The callback is a pointer to an application-defined function to be called when certain events occurs.</param>
		/// <param name="deviceId">If the function succeeds, this value is the identifier of the initialized device.
		/// If the function fails, OPERATION_FAILED (0).</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.
		/// While the error codes of the initialization process are scattered in various error code ranges, The eVision API returns only the initialization
		/// related error codes. Similarly, StarUp returns only initialization of peripheral device related events.
		/// Examples of the potential initialization error codes are VAPI_E_DK_OPENING_FILE, VAPI_E_DK_READING_FILE, VAPI_E_DK_OPEN_DEVICE, VAPI_E_MKB_OPEN_DEVICE, 
		/// VAPI_E_MKB_SET_BAUDRATE, VAPI_E_MKB_OPENING_FILE and VAPI_E_CI_OPEN_DEVICE.
		/// The initialization progress is not strictly linear. Various potential paths exist depending on the initialization progress.
		/// However, each device usually has its initialization progress fit into one of the categories of errors.
		/// Therefore, the error code returned from StartUp is usually the root cause for the initialization failure and could be used to identify the problem.</returns>
		[DllImport(mvxapi, EntryPoint = "StartUp")]
		public static extern uint StartUp(String serialNumber, Int32 callback, out uint deviceId);

		/// <summary>
		/// Takes the identifier returned by StartUp and returns an error code the same way as the
		/// other imports.
		/// </summary>
		[DllImport(mvxapi, EntryPoint = "ShutDown")]
		public static extern uint ShutDown(uint DeviceID);


		/// <summary>
		/// Raw-pointer overload of VApiGetDeviceList; the caller owns the buffer and must size it
		/// for Length entries of the native device list layout.
		/// </summary>
		[DllImport(mvxapi, EntryPoint = "VApiGetDeviceList")]
		public static extern uint VApiGetDeviceList(IntPtr pDevList, uint Length, out uint DetectedDevices);


		/// <summary>
		/// The font is passed by reference, so the native side reads the MvxFont in place;
		/// ToMvxFont on FontSettings builds one.
		/// </summary>
		[DllImport(mvxapi, EntryPoint = "SendPrinterData")]
		public static extern uint SendPrinterData(uint DeviceID, uint dwHead, ref MvxFont mvxFont, string text, uint dwTextOffset, string sImagePath, uint dwImgOffset, uint dwImgSrcType);

		/// <summary>
		/// The function requests IDCard's font information of ALL heads installed in the device. However, the font heights vary depending on 
		/// print drum's movement cycle and will not yield meaningful information for API users. The two digits after the letter of font name 
		/// indicate the print drum cycle, such as Arial28F, Arial28R, Arial28B. Arial28F refers to Arial cycle forwarding printing – text and 
		/// logo are read from the left to the right. Arial28R refers to Arial cycle reverse printing – text and logo are read from the right to 
		/// the left. Arial28B means that the device has two fonts for back printing – Arial cycle forwarding and reverse printing. The font 
		/// heights are varied from printer to printer. Since both Arial28F and Arial28R describe the same printhead, they will have a font height 
		/// 14. Arial28B is based on the second printhead. Some models may not have the Arial28B.
		/// </summary>
		/// <param name="DeviceId">Device identifier</param>
		/// <param name="description">Pointer to a buffer that receives IDCard description. Pass NULL for length checking only</param>
		/// <param name="descriptionLength">
		/// Maximum size in WCHAR of pcDescription buffer.  The function sets the length of the buffer in this variable. If 0 is passed in, the 
		/// actually required length is returned. STRUCT_STRING_LENGTH(64) should be reserved for a name of WCHAR type. The length required for the 
		/// description must include the null-terminating character.
		/// </param>
		/// <param name="device">Pointer to a buffer that receives idcard device name. Pass NULL for length checking only.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetIDCardDescription")]
		public static extern uint GetIdCardDescription
			(uint DeviceId, [In] IntPtr description, out short descriptionLength, IntPtr device);

		/// <summary>
		/// This function returns the VisionAPI release version.
		/// </summary>
		/// <param name="sVersion">A pointer to a buffer that receives API version.</param>
		/// <param name="maxLen">The maximum size in WCHAR of bRelease buffer. This length must be at least 64 WCHAR long. </param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetApiRelease")]
		public static extern uint GetApiRelease(StringBuilder sVersion, byte maxLen);


		/// <summary>
		/// sVersion capacity must be at least maxLen characters, and maxLen is a byte, so 255 is
		/// the largest buffer length that can be passed.
		/// </summary>
		[DllImport(mvxapi, EntryPoint = "GetDriverRelease")]
		public static extern uint GetDriverRelease(StringBuilder sVersion, byte maxLen);

		/// <summary>
		/// Same buffer rule as GetDriverRelease: capacity of sVersion must cover maxLen.
		/// </summary>
		[DllImport(mvxapi, EntryPoint = "GetFwVersion")]
		public static extern uint GetFwVersion(uint DeviceID, StringBuilder sVersion, byte maxLen);

		/// <summary>
		/// pSerialNumber needs capacity of at least MaxLen characters; MaxLen cannot exceed 255.
		/// </summary>
		[DllImport(mvxapi, EntryPoint = "GetSerialNumber")]
		public static extern uint GetSerialNumber(uint DeviceID, StringBuilder pSerialNumber, byte MaxLen);

		/// <summary>
		/// Both arguments are raw pointers; the caller allocates the ID card buffer and the length
		/// variable and frees them afterwards.
		/// </summary>
		[DllImport(mvxapi, EntryPoint = "ReadCryptedIDCard")]
		public static extern uint ReadCryptedIDCard(uint DeviceID, IntPtr pIDCard, IntPtr pLen);

		/// <summary>
		/// Len is the size of the upgrade buffer pointed to by pIDCardUpgrade.
		/// </summary>
		[DllImport(mvxapi, EntryPoint = "UpgradeIDCard")]
		public static extern uint UpgradeIDCard(uint DeviceID, IntPtr pIDCardUpgrade, Int32 Len);

		/// <summary>
		/// This function sets the max DPM of the device. The device max DPM allows user to toggle setting between different DpMs.
		/// If the DpM is not specified(zero passed in), the device uses the maximum DpM for eVision API 
		/// (defined in VApi.h as VAPI_DEVICE_MAX_SPEED_INSTR) when API initializes it. 
		/// Application may call this function after StartUp to change the DpM specified by eVision API.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="Dpm">New device DPM value after the function call. Valid range is 0 through maximum DPM supported by the device.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "SetMaxDPM")]
		public static extern uint SetMaxDPM(uint DeviceID, int Dpm);

		/// <summary>
		/// This function obtains device DPM setting, including actual DPM and DPM(default DPM) value.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="Dpm">If not NULL, points to location to receive device DPM.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetMaxDPM")]
		public static extern uint GetMaxDPM(uint DeviceID, IntPtr Dpm);


		/// <summary>
		/// This function obtains the carriage position to provide information on whether the printer Printhead Cartridge is inserted in the Printhead Carriage. 
		/// Blocking function that exits only when the printhead carriage started and has been positioned either at the left end or at the center.
		/// </summary>
		/// <param name="DeviceID">Device identifier</param>
		/// <param name="pInserted">Returns a Boolean value 1 (TRUE), if the printhead cartridge was inserted at the moment when 
		/// the left end or the center position of the carriage was reached; otherwise FALSE.</param>
		/// <param name="pCartridgeID">Returns a value of the printhead cartridge ID of the printhead cartridge template stored in the device. 
		/// A value of 0 is returned if no printhead with a template was inserted. </param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetPrinterCartridgeInfo")]
		public static extern uint GetPrinterCartridgeInfo(uint DeviceID, out bool pInserted, out uint pCartridgeID);

		/// <summary>
		/// This function sets values of specified sorter parameter. 
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="unParamId">The parameter ID.</param>
		/// <param name="unParamValue">The parameter value.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "SetSorterParameter")]
		public static extern uint SetSorterParameter(uint DeviceID, ushort unParamId, ushort unParamValue);

		/// <summary>
		/// This function gets value of specified sorter parameter. 
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="unParamId">The parameter ID.</param>
		/// <param name="aParameter">Pointer to a variable that receives parameter value.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetSorterParameter")]
		public static extern uint GetSorterParameter(uint DeviceID, ushort unParamId, out AParameter aParameter);

		/// <summary>
		/// This function can be used to select the double feed control mode (OFF, ON, BYPASS), filtering conditions to ignore MICR double feed 
		/// that occurs within the specified length area and area counts where small discrepancies in MICR signal of Binary-1 can be ignored. 
		/// The suitable filtering values and filtering area should be given by the application and be device specific. 
		/// Also use this filtering option with extreme caution.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="DeviceParam">Device parameters.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "SetDeviceParameters")]
		public static extern uint SetDeviceParameters(uint DeviceID, VxDeviceParameters DeviceParam);

		/// <summary>
		/// This function can be used to retrieve the double feed control mode (OFF, ON, BYPASS), filtering conditions to ignore MICR double feed that occurs within 
		/// the specified length area and area counts where small discrepancies in MICR signal of Binary-1 can be ignored.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="DeviceParam">Pointer to a structure that will receive device parameters.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetDeviceParameters")]
		public static extern uint GetDeviceParameters(uint DeviceID, IntPtr DeviceParam);

		/// <summary>
		/// This function is used to request the device to return the current device status (idle, busy, alarm) in numeric format of current device, 
		///  the meaning of the device status value see the DEVICE_STATE description in API_ErrorCode document
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="pdwDeviceState">Current device status as 8-bit hex value</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetDeviceState")]
		public static extern uint GetDeviceState(uint DeviceID, out uint pdwDeviceState);

		/// <summary>
		/// This function is used to request the device to return the current device status (idle, busy, alarm) in string format of current device
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="pcDeviceStateString">The one or more strings that corresponding to the combined 8-bit hex value, the position of error source will also 
		/// be returned when the error condition is available, The meaning of each string refers to the DEVICE_STATE description in API_ErrorCode document
		/// </param>
		/// <param name="MaxLen">Size of target buffer. Must be bigger than VAPI_MAX_PATH. If this is zero, only the required buffer length will be return.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetDeviceStateString")]
		public static extern uint GetDeviceStateString(uint DeviceID, StringBuilder pcDeviceStateString, int MaxLen);


		/// <summary>
		/// This function sets the device on-line for document feeding
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "OnLine")]
		public static extern uint OnLine(uint DeviceID);

		/// <summary>
		/// The function is used to notify the device that some DSP parameters have been modified. It re-loads  the new value of DSP parameters to the device. 
		/// This function must be called after SetDeviceParameters or SetSorterParameter, otherwise, the new parameters will not take effect.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "ChangeParameters")]
		public static extern uint ChangeParameters(uint DeviceID);


		/// <summary>
		/// Starts the feeder.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "StartFeeding")]
		public static extern uint StartFeeding(uint DeviceID);


		/// <summary>
		/// Stop the feeder.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "StopFeeding")]
		public static extern uint StopFeeding(uint DeviceID);

		/// <summary>
		/// Free the track.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="ucPocket">Reserved for future use. Application should pass zero.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "FreeTrack")]
		public static extern uint FreeTrack(uint DeviceID, byte ucPocket);


		/// <summary>
		/// This function returns the [Vision\eVisionAPI.CofEVApi] version.
		/// </summary>
		/// <param name="sVersion">A pointer to a wide-character buffer that receives code engine version information.</param>
		/// <param name="MaxLen">The size in characters of the szVersion buffer. The buffer should at least 32 WCHAR. sTargetDirectory.Capacity = 32.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "VApiGetVersion")]
		public static extern uint VApiGetVersion(StringBuilder sVersion, uint MaxLen);

		/// <summary>
		/// This function set the processed document to a designated track. 
		/// If NO_TRACKING(0) is set, the eVision API will generate a document id for the document. 
		/// If NEW_TRACK(0xFFFFFFFF) is set, the device will create a new track with the document. It is equivalent to the SetPocket(deviceId, -1, -1)
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="dwDocId">Designated track identifier.</param>
		/// <param name="ucPocket">The pocket where the document will be sorted.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "SetPocket")]
		public static extern uint SetPocket(uint DeviceID, Int32 dwDocId, byte ucPocket);


		/// <summary>
		/// This function gets the length of a processed document.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="dwDocId">Document identifier.</param>
		/// <param name="pdwDocLength">The pointer to variable to receive document length.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetDocumentLength")]
		public static extern uint GetDocumentLength(uint DeviceID, Int32 dwDocId, IntPtr pdwDocLength);


		/// <summary>
		/// This method retrieves MICR codeline with specified tranlation(Can be MICR, UNOCR, ASCII or USPS). 
		/// Each function retrieves either the Routing line, the transit account or the full MICR line, depending on the settings in the device parameters.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="pcDestination">Pointer to a buffer that receives MICR codeline.</param>
		/// <param name="dwMaxLength">Maximum size in WCHAR of pcDestination buffer. </param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetMicrCodeline")]
		public static extern uint GetMicrCodeline(uint DeviceID, StringBuilder pcDestination, Int32 dwMaxLength);


		/// <summary>
		/// Decode OCR codeline from an image.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="pBmp">Pointer to a wide-character string that specifies bitmap file path.</param>
		/// <param name="pDestString">Pointer to a buffer that receives OCR codeline.</param>
		/// <param name="StringLen">Length in bytes of pDestString buffer. </param>
		/// <param name="Font">Font for the decoding. </param>
		/// <param name="Threshold">OCR threshold. Range is 0-100(0 is darkest, 100 is lightest).</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetOCRCodeline")]
		public static extern uint GetOCRCodeline
			(uint DeviceID, IntPtr pBmp, StringBuilder pDestString, Int32 StringLen, Int32 Font, Int32 Threshold);
			
		
		/// <summary>
		/// This function frees image memory that allocated by eVision API. A document’s images are not available to application after its track is closed or overwritten
		/// </summary>
		/// <param name="pImageStruct">Pointer to ImageStruct structure image memory that to be freed. </param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "FreeImagesBuffer")]
		public static extern uint FreeImagesBuffer(IntPtr pImageStruct);

		/// <summary>
		/// This function frees image memory of snippet buffer that allocated by eVision API. 
		/// If the ImageStruct already was freed by FreeImagesBuffer or FreeTrackStruct,then snippet buffer is 
		/// preserved in NGS. The ImageStruct still could be freed later by calling this API.
		/// </summary>
		/// <param name="pImageStruct">Pointer to ImageStruct structure image memory that to be freed. </param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "FreeSnippetBuffer")]
		public static extern uint FreeSnippetBuffer(IntPtr pImageStruct);

		/// <summary>
		/// This function sets the current imaging engine after the documents are processed. 
		/// </summary>
		/// <param name="engine">Imaging engine. 0 is CIS Engine; 1 is CCD Engine.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "VApiSetDeviceEngine")]
		public static extern uint VApiSetDeviceEngine(int engine);

		/// <summary>
		/// This function obtains the feature states of the device, so that user application could check whether the device supports those features.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="FeatureID">The Feature Identifier.</param>
		/// <param name="buffer">Buffer to put the backward compatiable speed.</param>
		/// <param name="BufferSize">Size of feature.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "GetDeviceFeature")]
		public static extern uint GetDeviceFeature(uint DeviceID, uint FeatureID, ref int buffer, uint BufferSize);


		/// <summary>
		/// Sets feeding mode of the device.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="dwFeedMode">indicates either single feeding mode (BYPASS_FEEDER) or batch mode (AUTO_FEEDER).</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "SetFeedingMode")]
		public static extern uint SetFeedingMode(uint DeviceID, Int32 dwFeedMode);

		/// <summary>
		/// Sets feeder limit.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="dwFeedMode">indicates the number of documents to be fed from batch mode</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "SetFeederLimit")]
		public static extern uint SetFeederLimit(uint DeviceID, Int32 dwFeedMode);

		/// <summary>
		/// Sets how long for the device's pocket trail step to start delaying at auto feeding mode.
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="dwFeedMode">A delay time (mSec) that the unit takes to start delaying at a pocket trail section.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "SetHandDropDly")]
		public static extern uint SetHandDropDly(uint DeviceID, Int32 dwFeedMode);


		/// <summary>
		/// Virtual endorsement onto the document
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="areaId">ID of endorse area</param>
		/// <param name="text">Text string to be printed.</param>
		/// <param name="bmpText">Path name of a bitmap file or bitmap text can be printed as endorsement</param>
		/// <param name="bmpSrcType">Source type of image file. 1 = local path. </param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "SetVirtualEndorsement")]
		public static extern uint SetVirtualEndorsement
			(uint DeviceID, Int32 areaId, String text, String bmpText, int bmpSrcType);


		/// <summary>
		/// This function can be used to initialize or reset the check leading edge check method of document.
		/// With the Franking feature the user has the possibility to frank a document with text and/or logos before transporting it through the system. 
		/// Next to an offset parameter and an alignment edge (documents leading or trailing edge) it is possible to start the document with a defined 
		/// front distance. This offers the possibility to frank the envelope very close or between the address fields (so called window envelopes).
		/// </summary>
		/// <param name="DeviceID">Device identifier.</param>
		/// <param name="trailingEdgeAlignment">1 -> trailing Edge; 0 -> leadingEdge</param>
		/// <param name="startPosition">Gap to leading or trailing edge in mm or inches.</param>
		/// <returns>Error code. VAPI_SUCCESS indicates no error.</returns>
		[DllImport(mvxapi, EntryPoint = "EnableFranking")]
		public static extern uint EnableFranking(uint DeviceID, uint trailingEdgeAlignment, uint startPosition);
	}
}
