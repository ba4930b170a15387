/*
 * Drives the scanner simulator through its events, recording each one as a short string in _events
 * and each MICR line in _micrs, then checks their order and count. xUnit builds a new instance for
 * every test, so each test gets a fresh device and empty lists. One test plays the checks file
 * through connect, a single-feed scan, a skipped batch, a full batch, wrap-around to the first
 * check and close. The other shows that connecting without the checks file raises one error and
 * leaves the device closed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using Xunit;

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    public class ScannerSimulatorTests
    {
        private readonly List<string> _events = new List<string>();
        private readonly List<string> _micrs = new List<string>();
        private readonly Device _device = DeviceFactory.CreateDevice("ScannerSimulator");

        public ScannerSimulatorTests()
        {
            _device.DeviceCommon.OnDeviceEvent += e => _events.Add(e.Event + " " + e.TerminalNumber);
            _device.DeviceCommon.OnDeviceErrorEvent += e => _events.Add("ERROR " + e.Message);
            _device.ScannerDevice.OnDeviceMicrEvent += e => { _events.Add("MICR"); _micrs.Add(e.MICR); };
            // Both image arrays must exceed 100 bytes to count as IMAGES, so an empty or tiny side
            // shows as NO IMAGES.
            _device.ScannerDevice.OnDeviceImageEvent += e =>
                _events.Add(e.checkScan.ImageFrontArray.Length > 100 && e.checkScan.ImageBackArray.Length > 100 ? "IMAGES" : "NO IMAGES");
        }

        [Fact]
        public void PlaysTheChecksFileSingleAndBatch()
        {
            _device.DeviceCommon.Connect();
            Assert.Equal(new[] { "DEVICE_CONNECTED SIM-0042" }, _events);
            Assert.False(_device.DeviceCommon.Closed);

            _events.Clear();
            _device.ScannerDevice.SingleFeedMode = true;
            _device.ScannerDevice.StartScanning();
            Assert.Equal(new[] { "SORTER_NEW_DOCUMENT SIM-0042", "MICR", "IMAGES", "DOC_COMPLETED SIM-0042" }, _events);

            // A batch start within five seconds of a single scan is taken for a rescan and skipped.
            _device.ScannerDevice.SingleFeedMode = false;
            _device.ScannerDevice.StartScanning();
            Assert.Single(_micrs);
            // Waiting 5100 ms passes the five-second window, so this batch start is not skipped.
            Thread.Sleep(5100);
            _device.ScannerDevice.StartScanning();

            var file = TestSupport.FileMicrs();
            // The single scan and the batch together must match the file's tail in order; with 6
            // checks in the file and 6 MICRs recorded, that is the whole file.
            Assert.Equal(file.Skip(file.Length - _micrs.Count), _micrs);
            // Every document gives four events, and _events still holds the single scan's four,
            // matching its MICR in _micrs.
            Assert.Equal(_micrs.Count * 4, _events.Count);

            // The batch ran to the end of the file, so the next check is the first again.
            _micrs.Clear();
            _device.ScannerDevice.SingleFeedMode = true;
            _device.ScannerDevice.StartScanning();
            Assert.Equal(new[] { file[0] }, _micrs);

            _events.Clear();
            _device.DeviceCommon.Close();
            Assert.Equal(new[] { "DEVICE_DISCONNECTED SIM-0042" }, _events);
            Assert.True(_device.DeviceCommon.Closed);
        }

        [Fact]
        public void ConnectWithoutChecksFileRaisesAnError()
        {
            // The rename hides the checks file from Connect, and the finally block restores it
            // even if Connect throws, since later tests read the same file.
            File.Move(TestSupport.ChecksFile, TestSupport.ChecksFile + ".away");
            try
            {
                _device.DeviceCommon.Connect();
            }
            finally
            {
                File.Move(TestSupport.ChecksFile + ".away", TestSupport.ChecksFile);
            }

            // Exactly one event is expected, so no DEVICE_CONNECTED may follow the error.
            Assert.Single(_events);
            Assert.StartsWith("ERROR", _events[0]);
            Assert.True(_device.DeviceCommon.Closed);
        }
    }
}
