using System.Collections.Generic;
using GARDAREN.ZALVATIA.Devices.Common.Library;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    public class DeviceHubTests
    {
        [Fact]
        public void GetDevicesReturnsTheCatalogAndSignalsConfiguredDevices()
        {
            using (var client = new HubClient())
            {
                Assert.Equal(new[] { "VisionApi", "DigitalCheck", "ScannerSimulator" }, client.Call<List<string>>("GetDevices"));
                Assert.Equal("ConfiguredDevices", (string)client.WaitFor("serviceEvent"));
            }
        }
    }
}
