/*
 * Checks DeviceFactory through its static members with xUnit. The tests cover the installed device
 * list and its display string, make lookup and device creation by class name in any letter case,
 * the create hook, how the native drivers report a failed Connect, change notification for the
 * selected class, and the configured-device arguments and company upgrades. DeviceFactory state
 * set through its class name is shared by every test. For that reason each test that changes the
 * hook, selection, configured list or container puts a value back in a finally block, so later
 * tests start from the same state.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using Xunit;

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    public class DeviceFactoryTests
    {
        [Fact]
        public void InstalledDevicesListTheCatalogWithTheirMakes()
        {
            // GetInstalledDevices gives the names twice: as a list and as a comma-separated
            // string. The two orders differ: the list runs VisionApi, DigitalCheck,
            // ScannerSimulator and the string runs the reverse.
            Assert.True(DeviceFactory.GetInstalledDevices(out List<string> devices, out string devicesString));

            Assert.Equal(new[] { "VisionApi", "DigitalCheck", "ScannerSimulator" }, devices);
            Assert.Equal("ScannerSimulator, DigitalCheck, VisionApi", devicesString);
            Assert.Equal("Panini", DeviceFactory.GetDeviceMakeFromClassName("VisionApi"));
            Assert.Equal("Digital Check", DeviceFactory.GetDeviceMakeFromClassName("digitalcheck"));
            Assert.Equal("Scanner", DeviceFactory.GetDeviceMakeFromClassName("ScannerSimulator"));
            // An unknown class name gives an empty make, not null.
            Assert.Equal(string.Empty, DeviceFactory.GetDeviceMakeFromClassName("NoSuchScanner"));

            // A second container, as XmlSerializer makes for each catalog it reads.
            new ApiContainer();
            // This passes only if constructing another container leaves the make lookup's result
            // as it was.
            Assert.Equal("Scanner", DeviceFactory.GetDeviceMakeFromClassName("ScannerSimulator"));
        }

        [Fact]
        public void CreateDeviceBuildsTheCatalogClassesAndAsksTheHookFirst()
        {
            // Class names match without regard to case, as visionapi here and DIGITALCHECK below
            // show.
            Assert.Equal("Panini", DeviceFactory.CreateDevice("visionapi").DeviceCommon.DeviceMake);
            Assert.Equal("Digital Check", DeviceFactory.CreateDevice("DIGITALCHECK").DeviceCommon.DeviceMake);
            var simulator = DeviceFactory.CreateDevice("ScannerSimulator");
            Assert.Equal("Simulator", simulator.DeviceCommon.DeviceModel);
            // For the simulator, the common device and the scanner device are the same object.
            Assert.Same(simulator.DeviceCommon, simulator.ScannerDevice);
            // An unknown name gives null rather than an exception.
            Assert.Null(DeviceFactory.CreateDevice("NoSuchScanner"));

            // This device is built before any hook is set, so it comes from the catalog.
            var hooked = DeviceFactory.CreateDevice("ScannerSimulator");
            try
            {
                // The hook is asked first. When it returns null for a name, creation falls through
                // to the catalog, which is why ScannerSimulator below gives a new object instead
                // of the hooked one.
                DeviceFactory.SetCreateHook(name => name == "Hooked" ? hooked : null);
                Assert.Same(hooked, DeviceFactory.CreateDevice("Hooked"));
                Assert.NotSame(hooked, DeviceFactory.CreateDevice("ScannerSimulator"));
            }
            finally
            {
                // Clearing the hook in finally keeps a failed assert from leaving it installed for
                // other tests.
                DeviceFactory.SetCreateHook(null);
            }
        }

        [Fact]
        public void NativeDriversReportAFailedConnectToTheCaller()
        {
            foreach (var name in new[] { "VisionApi", "DigitalCheck" })
            {
                var device = DeviceFactory.CreateDevice(name).DeviceCommon;
                string error = null;
                device.OnDeviceErrorEvent += e => error = e.Message;
                device.OnDeviceEvent += e => { };
                // Connect has two ways to report the failure: an exception, or a message on the
                // error event. Either one satisfies the next assert.
                var thrown = Record.Exception(() => device.Connect());

                Assert.True(thrown != null || error != null, name);
                // However the failure surfaced, the device must end up closed.
                Assert.True(device.Closed, name);
            }
        }

        [Fact]
        public void SelectedDeviceClassNotifiesOnlyRealChanges()
        {
            var seen = new List<string>();
            DeviceFactory.DeviceChangedDelegate handler = args => seen.Add(args.DeviceClass);
            DeviceFactory.SelectedDeviceChanged += handler;
            try
            {
                // Traced against the expected list: the empty string, the repeated DigitalCheck
                // and "-1" raise no event. Only the first DigitalCheck and ScannerSimulator do.
                DeviceFactory.SelectedDeviceClass = "";
                DeviceFactory.SelectedDeviceClass = "DigitalCheck";
                DeviceFactory.SelectedDeviceClass = "DigitalCheck";
                DeviceFactory.SelectedDeviceClass = "-1";
                DeviceFactory.SelectedDeviceClass = "ScannerSimulator";
            }
            finally
            {
                DeviceFactory.SelectedDeviceChanged -= handler;
                // The reset comes after the handler is removed, so the reset itself is not
                // recorded in seen.
                DeviceFactory.SelectedDeviceClass = "";
            }

            Assert.Equal(new[] { "DigitalCheck", "ScannerSimulator" }, seen);
        }

        [Fact]
        public void ConfiguredDevicesArgumentsAndCompanyUpgrades()
        {
            var configured = DeviceFactory.ConfiguredDeviceList;
            try
            {
                DeviceFactory.ConfiguredDeviceList = new List<string>();
                // An empty list gives an empty string. Each name adds a space, a slash and the
                // name, so A and B give " /A /B".
                Assert.Equal(string.Empty, DeviceFactory.ConfiguredDevicesArguments);
                DeviceFactory.ConfiguredDeviceList = new List<string> { "A", "B" };
                Assert.Equal(" /A /B", DeviceFactory.ConfiguredDevicesArguments);

                // Before the test catalog is set, the active container has no upgrade for Acme.
                Assert.Null(DeviceFactory.GetCompanyUpgrade("Acme"));
                const string xml = "<ApiCollection><Apis /><Upgrades><Upgrade><Company>Acme</Company>" +
                                   "<Publishers>P1,P2</Publishers></Upgrade></Upgrades></ApiCollection>";
                // The catalog is replaced by one read from XML whose only upgrade names Acme with
                // the publishers text "P1,P2".
                DeviceFactory.ApiContainer = (ApiContainer)new XmlSerializer(typeof(ApiContainer)).Deserialize(new StringReader(xml));
                // The comma-separated Publishers text comes back split into PublishersList.
                Assert.Equal(new[] { "P1", "P2" }, DeviceFactory.GetCompanyUpgrade("Acme").PublishersList);
                // Company lookup is case-sensitive, unlike the class-name lookups above.
                Assert.Null(DeviceFactory.GetCompanyUpgrade("acme"));
            }
            finally
            {
                DeviceFactory.ConfiguredDeviceList = configured;
                // Puts the embedded catalog's upgrades back.
                DeviceFactory.ApiContainer = new ApiContainer().Load();
            }
        }
    }
}
