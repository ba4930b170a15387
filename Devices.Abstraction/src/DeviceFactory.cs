/*
 * Static entry point for device handling: on first use its static constructor loads the API
 * catalogue, and from then on it lists the catalogued device classes, tracks the selected device
 * class and builds Device objects by class name. Creation first offers the name to an optional
 * hook set with SetCreateHook, and falls back to the built-in VisionApi, DigitalCheck and
 * ScannerSimulator classes when there is no hook or it returns null. Setting SelectedDeviceClass
 * to a new real class raises SelectedDeviceChanged. All state is static, so every caller in the
 * process shares one catalogue, one set of lists and one selection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;

using GARDAREN.ZALVATIA.Devices.Abstraction.Library;

namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    /// <summary>
    /// Carries the newly selected class name to SelectedDeviceChanged handlers.
    /// </summary>
    public class DeviceChangedEventArgs : EventArgs
    {
        public DeviceChangedEventArgs(string deviceClass)
        {
            DeviceClass = deviceClass;
        }
        public string DeviceClass { get; set; }
    }

	public class DeviceFactory
	{
		#region Hooks

        /// <summary>
        /// Delegate for device changed event
        /// </summary>
        /// <param name="args"></param>
        public delegate void DeviceChangedDelegate(DeviceChangedEventArgs args);
        /// <summary>
        /// Guards reads and writes of LockedSelectedDeviceClass; handlers are called after the lock
        /// is released.
        /// </summary>
        private static readonly object SelectedDeviceSyncRoot = new object();

        /// <summary>
        /// EventHandler for when device changes.
        /// </summary>
        public static event DeviceChangedDelegate SelectedDeviceChanged;
        private static string LockedSelectedDeviceClass { get; set; }

		public delegate Device FnCreateDevice(string sDevice);
		/// <summary>
		/// Null until SetCreateHook is called; when set, CreateDevice tries it before the built-in
		/// classes.
		/// </summary>
		private static FnCreateDevice CreateHook { get; set; }

		#endregion

        private const string LogMessagePrefix = "DeviceFactory";

		/// <summary>
		/// Runs once, before any DeviceFactory member is first used, so the embedded XML is read at
		/// that point; an exception here leaves the type unusable for the rest of the process.
		/// </summary>
		static DeviceFactory()
		{
			// Create the container of APIs
			AppLog.Log(TraceEventType.Information, LogMessagePrefix, "Static DeviceFactory: Creating ApiContainer Object from XML.");
			var apiContainer = new ApiContainer();
			// Load returns a separate container, and storing that return value is what fills
			// ApiContainer.
			ApiContainer = apiContainer.Load();

			InstalledDevicesString = string.Empty;
			InstalledDevicesList = new List<string>();
			ConfiguredDeviceList = new List<string>();

            LockedSelectedDeviceClass = string.Empty;
			CreateHook = null;
		}

	    #region Accessors
		public static ApiContainer ApiContainer { get; set; }

	    public static string SelectedDeviceClass
	    {
	        get
	        {
	            lock (SelectedDeviceSyncRoot)
	            {
	                return LockedSelectedDeviceClass;
	            }
	        }
	        set
	        {
	            // Assigning the value already held does nothing and raises no event.
	            if (LockedSelectedDeviceClass != value)
	            {
	                lock (SelectedDeviceSyncRoot)
	                {
	                    LockedSelectedDeviceClass = value;
	                }

                    // Empty and "-1" are stored but do not notify listeners; the handler is read
                    // once, so an unsubscribe in between cannot leave it null.
                    var handler = SelectedDeviceChanged;
                    if (!string.IsNullOrEmpty(LockedSelectedDeviceClass) && LockedSelectedDeviceClass != "-1" &&
                        handler != null)
                    {
                        handler(new DeviceChangedEventArgs(LockedSelectedDeviceClass));
                    }
	            }

	        }
	    }

        /// <summary>
        /// The string of device names that are installed on the terminal
        /// This is updated when the GetInstalledDevices function is called.
        /// </summary>
        public static string InstalledDevicesString { get; set; }

        /// <summary>
        /// The list of device names that are installed on the terminal
        /// This is updated when the GetInstalledDevices function is called.
        /// </summary>
        public static List<string> InstalledDevicesList { get; set; }

        /// <summary>
        /// The list of devices that is configured to be initialized.
        /// </summary>
        public static List<string> ConfiguredDeviceList { get; set; }

        /// <summary>
        /// Builds a command-line style string with a space and slash before each entry, e.g. ["A",
        /// "B"] gives " /A /B"; an empty list gives an empty string.
        /// </summary>
        public static string ConfiguredDevicesArguments
        {
            get
            {
                string args = string.Empty;
                
                if (ConfiguredDeviceList.Count > 0)
                {
                    foreach (string device in ConfiguredDeviceList)
                    {
                        args += string.Format(" /{0}", device);
                    }
                }

                return args;
            }
        }
		#endregion
               
		/// <summary>
		/// Uses exact, case-sensitive comparison and returns the first matching entry, or null when
		/// none matches.
		/// </summary>
		public static CompanyUpgradeConfig GetCompanyUpgrade(string company)
		{
			foreach (var upgrade in ApiContainer.CompanyUpgrades)
			{
				if (upgrade.Company == company)
				{
					return upgrade;
				}
			}

			return null;
		}

		#region Dynamic Device Loading

		/// <summary>
		/// Lists every Api class name in the catalogue and returns true in every case. The list
		/// keeps catalogue order, but the string is built by prepending, so classes A, B, C give
		/// the list [A, B, C] and the string "C, B, A".
		/// </summary>
		public static bool GetInstalledDevices(out List<string> installedDevices, out string installedDeviceString)
		{
			AppLog.Log(TraceEventType.Information, LogMessagePrefix , "Getting Installed Devices...");

			installedDevices = new List<string>();
			installedDeviceString = string.Empty;

			foreach (var api in ApiContainer.Apis)
			{
				var className = api.ClassName;

				AppLog.Log(TraceEventType.Information, LogMessagePrefix, "Create Device Point 2.");
				try
				{
					installedDevices.Add(className);

					if (installedDeviceString != string.Empty)
					{
						installedDeviceString = className + ", " + installedDeviceString;
					}
					else
					{
						installedDeviceString = className;
					}
				}
				catch (Exception ex)
				{
                    AppLog.Log(TraceEventType.Information, LogMessagePrefix,
                        string.Format("Getting installed devices (IsAPIInstalled): '{0}' not installed. '{1}'", className, ex));
				}
			}

			AppLog.Log(TraceEventType.Information, LogMessagePrefix, "Create Device Point 3.");
			InstalledDevicesString = installedDeviceString;
			// The same list instance goes to the caller and into this property, so changes the
			// caller makes to it show up in InstalledDevicesList.
			InstalledDevicesList = installedDevices;
			AppLog.Log(TraceEventType.Information, LogMessagePrefix, string.Format("Getting Installed Devices Complete: '{0}'", InstalledDevicesString));
            return true;
        }

		/// <summary>
		/// Replaces any earlier hook; passing null leaves only the built-in classes.
		/// </summary>
		public static void SetCreateHook(FnCreateDevice theHook)
		{
			CreateHook = theHook;
		}

        public static Device CreateDevice(string sDevice)
        {
            AppLog.Log(TraceEventType.Information, LogMessagePrefix, string.Format("Creating Device '{0}'...", sDevice));

			// A hook that returns null falls through to the built-in classes instead of ending
			// creation.
			if (CreateHook != null)
			{
                var device = CreateHook(sDevice);
				if (device != null)
				{
                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "Hook is not null, returning device.");
					
					return device;
				}
			}

            // Matching ignores case, so "visionapi" and "VisionApi" both pick VisionApi; a null
            // name gets past the hook and throws here.
            switch (sDevice.ToUpper())
            {
                case "VISIONAPI":
                    AppLog.Log(TraceEventType.Information, LogMessagePrefix, "CreateDevice returning VisionApi.");
                    var visionApi = new VisionApi();
                    // The same instance fills both the common role and the scanner role of the
                    // Device.
                    return new Device(visionApi, visionApi);

		        case "DIGITALCHECK":
					AppLog.Log(TraceEventType.Information, LogMessagePrefix, "CreateDevice returning DigitalCheck.");
					var digitalCheck = new DigitalCheck();
					return new Device(digitalCheck, digitalCheck);

				case "SCANNERSIMULATOR":
					AppLog.Log(TraceEventType.Information, LogMessagePrefix, "CreateDevice returning ScannerSimulator.");
					var scannerSim = new ScannerSimulator();
                    return new Device(scannerSim, scannerSim);
			}

			// Unknown names are logged and yield null, so callers must check the result.
			AppLog.Log(TraceEventType.Critical, LogMessagePrefix, string.Format("Device '{0}' Not Supported, CreateDevice returning null.", sDevice));
			return null;
		}
		#endregion

		#region Get Device Properties per its Class Name
        public static string GetDeviceMakeFromClassName(string className)
        {
            // Gives an empty string, not null, when the class is not in the catalogue.
            var api = ApiContainer.GetApiUsingDeviceClass(className);
            return api != null ? api.ManufacturerName : string.Empty;
        }
		#endregion
	}
}
