using System;
using System.IO;
using System.Linq;

using Microsoft.Win32;

using System.Xml;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Diagnostics;

namespace RenneNex.MELLETRA.Repository.Ini
{
	/// <summary>
	/// Builds the dataset list once, at construction. A dataset is listed only when its .torromex
	/// file has a matching .fea file next to it and that .fea file's signature verifies.
	/// </summary>
	public sealed class IniFile
	{
		private const string datasetExt = ".torromex";
		public const string melletraRootKeyName = @"SOFTWARE\RenneNex Lexicografie\Melletra\Data";

		private RegistryKey melletraRootKey = null;

				
		private static IniFile instance = null;

		private DatasetList _datasets;

		/// <summary>
		/// constructor rennenexIni
		/// </summary>
		public IniFile()
		{
			_datasets = new DatasetList();		
			ReadIniFile();
		}

		/// <summary>
		/// Created on first access. The constructor scans the registry and disk, so the first call
		/// pays that cost.
		/// </summary>
		public static IniFile Instance
		{
			get
			{		
				//if object not exists
				if (instance == null)
				{
					//create new instance of IniFile
					instance = new IniFile();
				}

				return instance;
			}
		}

		/// <summary>
			/// read the DatSetList
			/// </summary>
		public DatasetList Datasets
		{
			get { return _datasets; }
		}


		/// <summary>
		/// Read all ini files in all dictionaries
		/// </summary>
		private void ReadIniFile()
		{
			GetRootKey();
			if (melletraRootKey != null)
			{
				try
				{
					string[] DatasetNames;
					string datasetFilename;
			
					DatasetNames = melletraRootKey.GetValueNames();
					if (DatasetNames != null)
					{
						// get all subkeys
						foreach (string DatasetName in DatasetNames)
						{
							// The registry value data is joined straight onto the value name, so
							// it must end with a path separator. For example, data "C:\Data\" and
							// name "Nl" give "C:\Data\Nl.torromex".
							datasetFilename = (string)melletraRootKey.GetValue(DatasetName) + DatasetName + datasetExt;
							if (File.Exists(datasetFilename))
							{
								if (File.Exists(datasetFilename.Replace(datasetExt, ".fea")))
								{
									if (VerifyRsaKey(datasetFilename.Replace(datasetExt, ".fea")))
									{
										// Registry-sourced names are lowercased, while names from
										// the folder scan keep their case.
										Datasets.Add(new Dataset(DatasetName.ToLower(), datasetFilename, datasetFilename.Replace(datasetExt, ".fea")));
									}
								}
							}
						}
						// Once the registry key is found, the folder scan below is skipped, even
						// when no dataset passed the checks.
						return;
					}
				}
				catch (System.Exception e)
				{
					Trace.Instance.Error("Registry key not found: " + e);
					Trace.Instance.Error(e);
					// A registry read failure also skips the folder scan.
					return;
				}
			}
			{
				// Used only when neither hive has the key. The path is relative to the current
				// directory, not to the executable.
				string path = System.Environment.CurrentDirectory + @"\DataSets\";
				System.Diagnostics.Trace.Write(String.Format("DataSetFolder in use {0}", path));

				// CreateDirectory does nothing if the folder exists, so a first run simply yields
				// an empty list.
				System.IO.Directory.CreateDirectory(path);
				if (System.IO.Directory.Exists(path))
				{
					DirectoryInfo directory = new DirectoryInfo(path);
					foreach (DirectoryInfo directoryInfo in directory.GetDirectories())
					{
						// Only files one level below DataSets are found. Files directly in
						// DataSets are not scanned.
						foreach (FileInfo dataSetFile in directoryInfo.EnumerateFiles("*.torromex", SearchOption.TopDirectoryOnly)) 
{
							string datasetFilename = dataSetFile.FullName;
							if (File.Exists(datasetFilename))
							{
								if (File.Exists(datasetFilename.Replace(datasetExt, ".fea")))
								{
									if (VerifyRsaKey(datasetFilename.Replace(datasetExt, ".fea")))
									{
										Datasets.Add(new Dataset(Path.GetFileNameWithoutExtension(dataSetFile.FullName), datasetFilename, datasetFilename.Replace(datasetExt, ".fea")));
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Check whether the featurexml is signed correctly.
		/// </summary>
		/// <param name="featurexml"></param>
		/// <returns></returns>
		bool VerifyRsaKey(string featurexml)
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// A null resolver stops Load from fetching external resources.
				xmlDoc.XmlResolver = null;
				// Whitespace must stay exactly as it was signed. Dropping it changes the canonical
				// form and the check fails.
				xmlDoc.PreserveWhitespace = true;
				xmlDoc.Load(featurexml);

				// Verify that the data has not changed
				// since the signing process.
				XmlNodeList renneNexList = xmlDoc.GetElementsByTagName("RenneNex");
				XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");
				// Exactly one Signature element is required; zero or several reject the file.
				if (0 >= nodeList.Count)
				{
					return false;
				}
				if (1 < nodeList.Count)
				{
					return false;
				}
				// Create a new SignedXml object and pass it
				// the XML document class.
				SignedXml signedXml = new SignedXml(xmlDoc);

				// Load the signature node.
				signedXml.LoadXml((XmlElement)nodeList[0]);


				// Check the signature and return the result.
				RSACryptoServiceProvider key;
				// The key comes from the first RenneNex element's inner XML, in RSAKeyValue form.
				// Without that element, the key is taken from the named CSP container.
				if (0 < renneNexList.Count)
				{
					key = new RSACryptoServiceProvider();
					key.FromXmlString(renneNexList[0].InnerXml);
				}
				else
				{
					CspParameters cspParameters = new CspParameters();
					cspParameters.KeyContainerName = "XML_DSIG_RSA_KEY";
					key = new RSACryptoServiceProvider(cspParameters);
				}
				return signedXml.CheckSignature(key);
			}
			catch (System.Exception e)
			{
				Trace.Instance.Error("The feature xml is not signed correctly. filename: " + featurexml); 
				Trace.Instance.Error(e);
			}
			// Any load, parse or key error counts as a failed signature.
			return false;
		}


		/// <summary>
		/// read an attribute from the XmlAttributeCollection
		/// </summary>
		/// <param name="attributes"></param>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		private string GetAttribute(XmlAttributeCollection attributes, string attributeName)
		{
			// gets an xml attribute from an XmlAttributeCollection, it doesn't throw when the attribute isn't defined

			XmlNode tempNode = attributes.GetNamedItem(attributeName);
			if (tempNode == null)
			{
				Trace.Instance.Error("Attribute not found: " + attributeName);
				// Returns an empty string rather than throwing when the attribute is absent.
				return "";
			}
			return tempNode.Value;
		}

		/// <summary>
		/// check if the registry current user key is present otherwise check the local machine
		/// </summary>
		/// <returns></returns>
		private RegistryKey GetRootKey()
		{
			// first check if the registry current user key is present otherwise check the local machine
			RegistryKey registryKey = Registry.CurrentUser;
			try
			{
				// The current user hive is checked first, so a per-user key takes precedence over
				// the machine-wide one.
				melletraRootKey = registryKey.OpenSubKey(melletraRootKeyName);
			}
			catch (System.Exception e)
			{
				Trace.Instance.Error(@"OpenSubKey(SOFTWARE\RenneNex Lexicografie\Melletra\Data): permission denied");
				Trace.Instance.Error(e);
				melletraRootKey = null;
			}
			if (melletraRootKey == null)
			{
				registryKey = Registry.LocalMachine;
				try
				{
					melletraRootKey = registryKey.OpenSubKey(melletraRootKeyName);
				}
				catch (System.Exception e)
				{
					Trace.Instance.Error(@"OpenSubKey(SOFTWARE\RenneNex Lexicografie\Melletra\Data): permission denied");
					Trace.Instance.Error(e);
					melletraRootKey = null;
				}
			}
			if (melletraRootKey == null)
			{
				Trace.Instance.Error("No Egx RootKey found");
				return null;
			}
			return melletraRootKey;
		}

	}
}
