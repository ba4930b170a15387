/*
 * Describes, as XML-serializable records, the device APIs the program knows about: for each API
 * its manufacturer, class name, device types, supported models, installers and upgrade rules, plus
 * per-company upgrade settings. ApiContainer deserializes these from XML, so the element names set
 * by the XmlArray and XmlArrayItem attributes must match that XML. Several settings are held as
 * one comma-separated string and exposed again through read-only list properties that split the
 * string on every read. Collection properties start as empty lists, so a missing XML element
 * leaves an empty list rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	/// <summary>
	/// One catalogue entry per device class; ApiContainer indexes entries by their lowercased
	/// ClassName, so every entry needs a non-null ClassName.
	/// </summary>
	public class Api
	{
		#region Accessors
		public string ManufacturerName { get; set; }

		public string ClassName { get; set; }

		public string Description { get; set; }

		public bool Upgradable { get; set; }

		public string DeviceTypes { get; set; }
		/// <summary>
		/// Splits DeviceTypes on commas with no trimming and no removal of empties, so "A, B" gives
		/// "A" and " B", and "A,,B" gives three items, one of them empty; null or empty gives an
		/// empty list. Each read builds a new list, so changing the returned list does not change
		/// DeviceTypes.
		/// </summary>
		public List<string> DeviceTypesList
		{
			get
			{
				if (string.IsNullOrEmpty(DeviceTypes) == false)
				{
					var types = DeviceTypes.Split(',');
					return types.ToList();
				}

				return new List<string>();
			}
		}

		/// <summary>
		/// Starts empty so a missing SupportedModels element deserializes to an empty list; the
		/// setter can still store null.
		/// </summary>
		private List<SupportedModel> _supportedModels = new List<SupportedModel>();
		[XmlArray("SupportedModels")]
		[XmlArrayItem("SupportedModel")]
		public List<SupportedModel> SupportedModels
		{
			get { return _supportedModels; }
			set { _supportedModels = value; }
		}

		private List<Installer> _installers = new List<Installer>();
		[XmlArray("Installers")]
		[XmlArrayItem("Installer")]
		public List<Installer> Installers
		{
			get { return _installers; }
			set { _installers = value; }
		}

		/// <summary>
		/// Serialized under the element name Upgrades, the same name ApiContainer uses one level up
		/// for company upgrades.
		/// </summary>
		private List<ManufUpgradeConfig> _manufUpgrades = new List<ManufUpgradeConfig>();
		[XmlArray("Upgrades")]
		[XmlArrayItem("Upgrade")]
		public List<ManufUpgradeConfig> ManufUpgrades
		{
			get { return _manufUpgrades; }
			set { _manufUpgrades = value; }
		}
		#endregion
	}

	public class SupportedModel
	{
		#region Accessors
		public string ModelName { get; set; }

		public int Index { get; set; }

		public bool Discontinued { get; set; }

		public string Image { get; set; }
		#endregion
	}

	/// <summary>
	/// Installation settings for one installer of an API, with the models it covers; every file,
	/// argument and process setting is a plain string taken from the XML.
	/// </summary>
	public class Installer
	{
		#region Accessors
		public bool AllowInstall { get; set; }

		public string Version { get; set; }

		public string InstallerFileName { get; set; }

		public string InstallerFileNameExtension { get; set; }

		public string InstallerErrorFile { get; set; }

		public string InstallerArguments { get; set; }

		public string InstallerConfig { get; set; }

		public string ZipFile { get; set; }

		public string TimeoutProcesses { get; set; }

		public string UninstallArguments { get; set; }

		public string UninstallFile { get; set; }

		public string UninstallDirectory { get; set; }

		public string UninstallExternalSearch { get; set; }

		public string UninstallExternalStub { get; set; }

		/// <summary>
		/// Uses the same element names as Api.SupportedModels, here listing the models this one
		/// installer covers.
		/// </summary>
		private List<SupportedModel> _supportedModels = new List<SupportedModel>();
		[XmlArray("SupportedModels")]
		[XmlArrayItem("SupportedModel")]
		public List<SupportedModel> SupportedModels
		{
			get { return _supportedModels; }
			set { _supportedModels = value; }
		}
		#endregion
	}

	/// <summary>
	/// Looked up by an exact, case-sensitive match on Company in DeviceFactory.GetCompanyUpgrade;
	/// its three list properties split their strings on commas the same way DeviceTypesList does.
	/// </summary>
	public class CompanyUpgradeConfig
	{
		#region Accessors
		public string Company { get; set; }

		public string InstallFolders { get; set; }
		public List<string> InstallFoldersList
		{
			get
			{
				if (string.IsNullOrEmpty(InstallFolders) == false)
				{
					var folders = InstallFolders.Split(',');
					return folders.ToList();
				}

				return new List<string>();
			}
		}

		public string Publishers { get; set; }
		public List<string> PublishersList
		{
			get
			{
				if (string.IsNullOrEmpty(Publishers) == false)
				{
					var publishers = Publishers.Split(',');
					return publishers.ToList();
				}

				return new List<string>();
			}
		}

		public string DisplayNames { get; set; }
		public List<string> DisplayNamesList
		{
			get
			{
				if (string.IsNullOrEmpty(DisplayNames) == false)
				{
					var names = DisplayNames.Split(',');
					return names.ToList();
				}

				return new List<string>();
			}
		}
		#endregion
	}

	/// <summary>
	/// Upgrade rules attached to one Api entry; each list property splits its string on commas
	/// without trimming and returns an empty list for null or empty input.
	/// </summary>
	public class ManufUpgradeConfig
	{
		#region Accessors
		public string ExternalPublisher { get; set; }
		public List<string> ExternalPublisherList
		{
			get
			{
				if (string.IsNullOrEmpty(ExternalPublisher) == false)
				{
					var list = ExternalPublisher.Split(',');
					return list.ToList();
				}

				return new List<string>();
			}
		}

		public string ExternalDisplayName { get; set; }
		public List<string> ExternalDisplayNameList
		{
			get
			{
				if (string.IsNullOrEmpty(ExternalDisplayName) == false)
				{
					var list = ExternalDisplayName.Split(',');
					return list.ToList();
				}

				return new List<string>();
			}
		}

		public string ExternalProgramFiles { get; set; }
		public List<string> ExternalProgramFilesList
		{
			get
			{
				if (string.IsNullOrEmpty(ExternalProgramFiles) == false)
				{
					var list = ExternalProgramFiles.Split(',');
					return list.ToList();
				}

				return new List<string>();
			}
		}

		public string InternalDisplayName { get; set; }
		public List<string> InternalDisplayNameList
		{
			get
			{
				if (string.IsNullOrEmpty(InternalDisplayName) == false)
				{
					var list = InternalDisplayName.Split(',');
					return list.ToList();
				}

				return new List<string>();
			}
		}
		#endregion
	}
}
