/*
 * Reads and writes C_ClientAccountStorage objects as UTF-8 XML files under one folder prefix set
 * by InitializeWrapper. Writing serializes into a memory stream and then a text file. Reading
 * returns the raw file text, which DeserializeAccountStorage turns back into an object.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

public class C_DatabaseWrapper 
{
	private string mFileLocation;

	public C_DatabaseWrapper()
	{

	}

	public void InitializeWrapper(string aFileLocation)
	{
		mFileLocation = aFileLocation;
	}

	private string UTF8ByteArrayToString(byte[] characters) 
	{ 
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();  
		return encoding.GetString(characters); 
	}
	
	private byte[] StringToUTF8ByteArray(string pXmlString) 
	{ 
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(); 
		return encoding.GetBytes(pXmlString); 
	}
	
	/// <summary>
	/// The serializer is fixed to C_ClientAccountStorage, so pObject must be of that type; the XML
	/// bytes are gathered in memory, then decoded as UTF-8 into one string.
	/// </summary>
	private string SerializeObject(object pObject) 
	{
		MemoryStream memoryStream = new MemoryStream(); 
		XmlSerializer xs = new XmlSerializer(typeof(C_ClientAccountStorage)); 
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8); 
		xs.Serialize(xmlTextWriter, pObject); 
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream; 
		return UTF8ByteArrayToString(memoryStream.ToArray());  
	}
	private object DeserializeObject(string pXmlizedString) 
	{ 
		XmlSerializer xs = new XmlSerializer(typeof(C_ClientAccountStorage)); 
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString)); 
		XmlTextReader xmlTextReader = new XmlTextReader(memoryStream);
		// With no resolver, external resources referenced by the XML are not fetched during
		// parsing.
		xmlTextReader.XmlResolver = null;
		return xs.Deserialize(xmlTextReader); 
	}
	
	public void CreateXML(string FileName, C_ClientAccountStorage aDataToWrite) 
	{
		// The folder is created first so File.CreateText can create or overwrite the file. Paths
		// are plain concatenation, so mFileLocation needs a trailing separator.
		Directory.CreateDirectory(mFileLocation);
		StreamWriter locWriter = File.CreateText(mFileLocation + FileName);
		locWriter.Write(SerializeObject(aDataToWrite));
		locWriter.Close();
	}

	public string LoadXML(string FileName) 
	{
		StreamReader locReader = File.OpenText(mFileLocation + FileName);		
		string tContent = locReader.ReadToEnd();		
		locReader.Close();		

		return tContent;
	}

	public bool ExistsFile(string aFileToCheck)
	{
		return File.Exists(mFileLocation + aFileToCheck);
	}

	public C_ClientAccountStorage DeserializeAccountStorage(string aObjectSerialize)
	{
		return (C_ClientAccountStorage)DeserializeObject (aObjectSerialize);
	}
}
