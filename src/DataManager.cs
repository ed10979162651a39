/*
 * Persists any XML-serializable object in PlayerPrefs as a compact UTF-8 XML string under a
 * caller-chosen name. It also offers a matching pair of symmetric string Encrypt and Decrypt
 * methods. Save and Load must use the same type T for a given key. Delete, DeleteAll and
 * ForceSaveData pass straight through to PlayerPrefs.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

public sealed class DataManager {
	private static readonly DataManager instance;

	/// <summary>
	/// The static constructor runs once before first use, so Instance always returns the same
	/// object.
	/// </summary>
	static DataManager () 
	{
		instance = new DataManager ();
	}
	
	private DataManager ()
	{
	}
	
	public static DataManager Instance
	{
		get 
		{
			return instance;
		}
	}

	/// <summary>
	/// PlayerPrefs changes stay in memory until written, so this forces them to disk now instead of
	/// waiting for the application to quit.
	/// </summary>
	public static void ForceSaveData() {
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Serializes instance into a memory buffer, turns those bytes back into a UTF-8 string and
	/// stores it under name, replacing any earlier value.
	/// </summary>
	public static void Save<T> (string name, T instance) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		
		MemoryStream memoryStream = new MemoryStream();
		XmlTextWriter writer = new XmlTextWriter(memoryStream, Encoding.UTF8);
		writer.Formatting = Formatting.None; // Setting the formatting to none prevents white space and new line characters from printing to the file(and thus reduces the file size) but it make is very difficult for humans to read.
		serializer.Serialize(writer, instance);
		memoryStream.Close();

		memoryStream = (MemoryStream)writer.BaseStream;

		string xmlPlainStr = Encoding.UTF8.GetString (memoryStream.ToArray());
		PlayerPrefs.SetString (name, xmlPlainStr);

		memoryStream.Close();
	}
	
	public static T Load<T> (string name) {
		// A missing key yields default(T), which is null for reference types, so callers must
		// handle having no saved data.
		if (!PlayerPrefs.HasKey (name))
			return default(T);
		
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		
		T instance;
		string xmlPlainStr = PlayerPrefs.GetString (name);

		using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xmlPlainStr)))
		{
			instance = (T)serializer.Deserialize(memoryStream);
		}
		
		return instance;
	}
	
	public static void Delete (string name) {
		PlayerPrefs.DeleteKey (name);
	}
	
	public static void DeleteAll () {
		PlayerPrefs.DeleteAll ();
	}

	public static string Encrypt(string toEncrypt) {
		// The key bytes come from a fixed literal that must stay identical to the one in Decrypt,
		// or text encrypted earlier can no longer be decrypted.
		byte[] keyArray = UTF8Encoding.UTF8.GetBytes("12345678901234567890123456789012");
		byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;

		ICryptoTransform cTransform = rDel.CreateEncryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

		return Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}
	
	public static string Decrypt(string toDecrypt) {
		byte[] keyArray = UTF8Encoding.UTF8.GetBytes("12345678901234567890123456789012");
		byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;

		ICryptoTransform cTransform = rDel.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

		return UTF8Encoding.UTF8.GetString(resultArray);
	}
}
