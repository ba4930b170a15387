/*
 * Loads the API catalogue from an XML resource embedded in the assembly and indexes it by device
 * class name. Load deserializes a new ApiContainer and rebuilds a static dictionary shared by all
 * instances. GetApiUsingDeviceClass reads only that dictionary, so it returns null for every name
 * until Load has run.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	[XmlRoot("ApiCollection")]
	public class ApiContainer
	{
		/// <summary>
		/// Keys are lowercased class names; being static, one Load serves lookups on every
		/// instance.
		/// </summary>
		private static Dictionary<string, Api> ClassToApi { get; set; } = new Dictionary<string, Api>();

		private List<Api> _apis = new List<Api>();
		[XmlArray("Apis")]
		[XmlArrayItem("Api")]
		public List<Api> Apis
		{
			get { return _apis; }
			set { _apis = value; }
		}

		private List<CompanyUpgradeConfig> _companyUpgrades = new List<CompanyUpgradeConfig>();
		[XmlArray("Upgrades")]
		[XmlArrayItem("Upgrade")]
		public List<CompanyUpgradeConfig> CompanyUpgrades
		{
			get { return _companyUpgrades; }
			set { _companyUpgrades = value; }
		}

		public ApiContainer Load()
		{
			var serializer = new XmlSerializer(typeof(ApiContainer));

            // Set the Stream to Point to the Resource
            using (Stream stream = this.GetType().Module.Assembly.GetManifestResourceStream("GARDAREN.ZALVATIA.Devices.Abstraction.Library.Apis.xml"))
            {
                var apis = serializer.Deserialize(stream) as ApiContainer;
                // Cleared before refilling so a second Load does not keep entries from the first.
                ClassToApi.Clear();
                foreach (var api in apis.Apis)
                {
                    var className = api.ClassName.ToLower();
                    // When two entries share a class name ignoring case, the first one in the XML
                    // wins and later ones are skipped.
                    if (ClassToApi.ContainsKey(className) == false)
                    {
                        ClassToApi.Add(className, api);
                    }
                }

                // The deserialized container is returned; this instance's own Apis list is left as
                // it was.
                return apis;
            }
		}

        public Api GetApiUsingDeviceClass(string className)
		{
            // Lowercasing the argument to match the keys makes the lookup case-insensitive; a null
            // className throws here.
            var key = className.ToLower();
            return ClassToApi.ContainsKey(key) ? ClassToApi[key] : null;
        }
    }
}
