namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    /// <summary>
    /// Interface for manufacturer device
    /// </summary>
    public interface IDevice
	{
        /// <summary>
        /// Gets a value indicating whether the device is closed.
        /// </summary>
        bool Closed { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the scanner is initialized and closed, True, or kept alive, False, at the start/end of every scan/print cycle.
        /// </summary>
        bool DeviceInitCloseScanner { get; set; }

        /// <summary>
        /// Terminal number for this device.
        /// </summary>
        string TerminalNumber { get; }

        /// <summary>
        /// Manufacturer's name.
        /// </summary>
        string DeviceMake { get; set; }

        /// <summary>
        /// Device model made by a manufacturer.
        /// </summary>
        string DeviceModel { get; set; }

        /// <summary>
        /// Gets a value indicating whether the Scanner SDK installed.
        /// </summary>
        bool IsAPIInstalled { get; }

        /// <summary>
        /// Event delegate for event information.
        /// </summary>
        event DeviceEventDelegate OnDeviceEvent;

        /// <summary>
        /// Event delegate for error event information.
        /// </summary>
        event DeviceErrorDelegate OnDeviceErrorEvent;

        /// <summary>
        /// This method closes a device. Every IDevice call should have at least one Close call. 
        /// This call will deallocate any dynamically assigned memory during the calls and set the  
        /// Closed flag to True.
        /// </summary>
        void Close();

        /// <summary>
        /// This method starts a device or a set of devices if it has more than one.  If the returned 
        /// value is != 0, means the device could not start, so it stays Closed. Only if Connect returns 
        /// zero, then the Closed flag is False.
        /// </summary>
        void Connect();

        /// <summary>
        /// This method verifies if the scanner supports a particular feature.
        /// </summary>
        /// <param name="option">
        /// The feature to be checked.
        /// </param>
        /// <returns>
        /// Returns a <see cref="Boolean"/> value, True if the scanner supports the feature.
        /// </returns>
        bool DeviceSupports(string option);

        /// <summary>
        /// This method initializes the device; no hardware action at this time.  This call is related directly
        /// with the GARDAREN settings stored in the library and not at the machine setups.
        /// </summary>
        void Initialize();

        /// <summary>
        /// This method resets a device/peripheral. After this call all device status is set to 0, counters set to 0 and system ready.
        /// </summary>
        void Reset();
	}

    /// <summary>
    /// Interface for Scanner Devices (i.e. Checks)
    /// </summary>
    public interface IScanner
    {
        /// <summary>
        /// Gets the symbol set.
        /// </summary>
        string SymbolSet { get; }

        /// <summary>
        /// Gets or sets a value indicating whether to frank.
        /// </summary>
        bool Frank { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to endorse.
        /// </summary>
        bool Endorse { get; set; }

        /// <summary>
        /// Gets or sets the endorse text.
        /// </summary>
        string EndorseText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to single feed the device.
        /// </summary>
        bool SingleFeedMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to exit outside pocket.
        /// </summary>
        bool ExitOutsidePocket { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to exit the inside error pocket.
        /// </summary>
        bool ExitInsidePocketError { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to detect double feed.
        /// </summary>
        bool DetectDoubleFeed { get; set; }

        /// <summary>
        /// Gets the manufacturer features.
        /// </summary>
        IManufacturerFeatures ManufacturerFeatures { get; }

        /// <summary>
        /// Gets or sets the endorsement position.
        /// </summary>
        EndorsementPosition EndorsementPosition { get; set; }

        /// <summary>
        ///  Event delegate for device MICR type notifications.
        /// </summary>
        event DeviceMicrDelegate OnDeviceMicrEvent;

        /// <summary>
        ///  Event delegate for device image type notifications.
        /// </summary>
        event DeviceImageDelegate OnDeviceImageEvent;

        /// <summary>
        /// Event delegate for device endorse text format notifications.
        /// </summary>
        event DeviceFormatEndorseTextDelegate OnDeviceFormatEndorseTextEvent;

        /// <summary>
        /// This method ejects a item fed in the feeder unsuccessfully.
        /// </summary>
        void Eject();

        /// <summary>
        /// This method STARTS acquiring a item fed at the feeder.
        /// </summary>
        /// <remarks>This method will activate the main motor, the image, the printing module 
        /// (optional) and the MICR devices (if MICR is available).
        /// </remarks>
        void StartScanning();

        /// <summary>
        /// This method STOPS acquiring a item fed at the feeder.
        /// </summary>
        /// <remarks>This method will deactivate all the equipment that may be running. If the item has 
        /// not been handled as expected in the event handles, this handling myst be done before this call.
        /// </remarks>
        void StopScanning();
    }

    /// <summary>
    /// Interface for return manufacturer features
    /// </summary>
    public interface IManufacturerFeatures
    {
        /// <summary>
        /// This method to get a manufacturers specific features
        /// </summary>
        /// <typeparam name="T">Return type defined by the manufacturer</typeparam>
        /// <param name="featureType">feature name</param>
        /// <returns>Return type of the value defined by manufacturer</returns>
        T GetFeature<T>(ManufacturerFeatureType featureType);

        /// <summary>
        /// This method to set a manufacturers specific features
        /// </summary>
        /// <typeparam name="T">Return type defined by the manufacturer</typeparam>
        /// <param name="featureType">feature name</param>
        /// <param name="featureValue">feature value</param>
        void SetFeature<T>(ManufacturerFeatureType featureType, T featureValue);
    }

    /// <summary>
    /// Interface for Implementing Swipe Functionality
    /// </summary>
    public interface ISwipe
    {
        /// <summary>
        /// This delegate defines an event fired when track event from a scanner with a track swipe card happened.
        /// </summary>
        event DeviceSwipeEventDelegate OnDeviceSwipeEvent;
    }
}
