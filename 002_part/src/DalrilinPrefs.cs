using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

/// <summary>
/// DalrilinPrefs is a secured and encrypted mechanism to manage static variables throughout
/// several scenes and multiple sessions. Implements a similar interface as PlayerPrefs.
/// </summary>
/// <seealso cref="DalrilinSingleton"/>
public class DalrilinPrefs : DalrilinSingleton<DalrilinPrefs>
{
	private static object syncLock = new object();

	private static bool isDebug;
	private static string path = string.Empty;
	private static string sharedPath = string.Empty;
	private static bool dirty;
	private static bool sharedDirty;
	private static Thread thread;
	private static Rijndael rijndael;

	/// <summary>
	/// Local storage for this application.
	/// </summary>
	public Hashtable data = new Hashtable();
	
	/// <summary>
	/// Storage shared between applications of the same publisher.
	/// </summary>
	public Hashtable sharedData = new Hashtable();

	/// <summary>
	/// Name of the secured local file where the local data will be stored and ciphered.
	/// </summary>
	public string fileName = "DalrilinPrefs.bin";

	/// <summary>
	/// Company unique publisher specifier used to access system-wide shared preferences.
	/// </summary>
	public string publisher = "dorvolia";

	/// <summary>
	/// Key used to generate AES cipher encryption (the higher the better).
	/// </summary>
	public string encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

	/// <summary>
	/// Time elapsed between automatic attempts to save local prefs file.
	/// </summary>
	public float timeAutoSave = 10.0f;

	/// <summary>
	/// Gets the boolean preferences.
	/// </summary>
	public static Proxy<bool> Bool
	{
		get
		{
			return new Proxy<bool>();
		}
	}

	/// <summary>
	/// Gets the integer preferences.
	/// </summary>
	public static Proxy<int> Int
	{
		get
		{
			return new Proxy<int>();
		}
	}

	/// <summary>
	/// Gets the float preferences.
	/// </summary>
	public static Proxy<float> Float
	{
		get
		{
			return new Proxy<float>();
		}
	}

	/// <summary>
	/// Gets the string preferences.
	/// </summary>
	public static Proxy<string> String
	{
		get
		{
			return new Proxy<string>();
		}
	}

	/// <summary>
	/// Gets the object preferences.
	/// </summary>
	public static Proxy<object> Object
	{
		get
		{
			return new Proxy<object>();
		}
	}

	/// <summary>
	/// Saves the local preferences into cipher file.
	/// </summary>
	public static void Save()
	{
		DalrilinPrefs.Instance.Save(DalrilinPrefs.Instance.data, path);
		DalrilinPrefs.Instance.Save(DalrilinPrefs.Instance.sharedData, sharedPath);
	}

	private void Save(Hashtable prefsData, string filePath)
	{
		lock(syncLock)
		{
			// Ciphered in memory first, so a failed serialization leaves the last saved file as it was.
			MemoryStream file = new MemoryStream();
			CryptoStream cs = new CryptoStream(file, rijndael.CreateEncryptor(rijndael.Key, rijndael.IV), CryptoStreamMode.Write);
			BinaryFormatter serializer = new BinaryFormatter();
			
			try
			{
				serializer.Serialize(cs, prefsData);
				cs.FlushFinalBlock();
				File.WriteAllBytes(filePath, file.ToArray());
			}
			catch(Exception e)
			{
				if(isDebug)
				{
					Debug.LogException(e);
				}
			}
			finally
			{
				if(isDebug)
				{
					Debug.Log("DalrilinPrefs: Saved to " + filePath.Substring(filePath.LastIndexOf('/') + 1) + ".");
				}
				cs.Close();
			    file.Close();
			}
		}
	}

	/// <summary>
	/// Loads from local file into preferences.
	/// </summary>
	public static void Load()
	{
		DalrilinPrefs.Instance.Load(ref DalrilinPrefs.Instance.data, path);
		DalrilinPrefs.Instance.Load(ref DalrilinPrefs.Instance.sharedData, sharedPath);
	}

	private void Load(ref Hashtable prefsData, string filePath)
	{
		lock(syncLock)
		{
			prefsData.Clear();

			if(File.Exists(filePath))
			{
				FileStream file = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
				CryptoStream cs = new CryptoStream(file, rijndael.CreateDecryptor(rijndael.Key, rijndael.IV), CryptoStreamMode.Read);
				BinaryFormatter serializer = new BinaryFormatter();
				
				try
				{
					prefsData = (Hashtable)serializer.Deserialize(cs);
				}
				catch(Exception e)
				{
					if(isDebug)
					{
						Debug.LogException(e);
					}
				}
				finally
				{
					if(isDebug)
					{
						Debug.Log("DalrilinPrefs: Loaded from " + filePath.Substring(filePath.LastIndexOf('/') + 1) + ".");
					}
					cs.Close();
					file.Close();
				}
			}
			else if(isDebug)
			{
				Debug.Log("DalrilinPrefs: Loading prefs failed. " + filePath.Substring(filePath.LastIndexOf('/') + 1) + " not found.");
			}
		}
	}

	/// <summary>
	/// Clears preferences and local file.
	/// </summary>
	public static void Clear()
	{
		lock(syncLock)
		{
			DalrilinPrefs.Instance.data.Clear();
			File.Delete(path);
		}
	}
	
	private static void AutoSave()
	{
		while(true)
		{
			Thread.Sleep((int)(DalrilinPrefs.Instance.timeAutoSave * 1000.0f));

			if(dirty)
			{
				// Cleared before the write, so a change made during it is saved next time.
				dirty = false;
				DalrilinPrefs.Instance.Save(DalrilinPrefs.Instance.data, path);
			}

			if(sharedDirty)
			{
				// Cleared before the write, so a change made during it is saved next time.
				sharedDirty = false;
				DalrilinPrefs.Instance.Save(DalrilinPrefs.Instance.sharedData, sharedPath);
			}
		}
	}

	#region Core
	private void Awake()
	{
		// Create symmetric algorithm using the same password every session.
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(encryptionKey, Encoding.ASCII.GetBytes(Dalrilin.UDID));
		rijndael = Rijndael.Create();
		rijndael.Padding = PaddingMode.PKCS7;
		rijndael.Key = deriveBytes.GetBytes(32);
		rijndael.IV = deriveBytes.GetBytes(16);
		
		path = Application.persistentDataPath + "/" + fileName;
		
		// The shared folder sits beside the app's "com." folder, or beside the data folder where the
		// path has none.
		int appDir = path.IndexOf("com.");
		string sharedDir = (appDir < 0 ? Path.GetDirectoryName(Application.persistentDataPath) : path.Remove(appDir)) + "/com." + publisher + ".shared";
		if(!Directory.Exists(sharedDir))
		{
			Directory.CreateDirectory(sharedDir);
		}
		sharedPath = sharedDir + "/" + fileName.Insert(fileName.IndexOf('.'), "Shared");

		if(Debug.isDebugBuild)
		{
			isDebug = true;
		}

		Load();

		thread = new Thread(AutoSave);
		thread.Start();
	}

	private void OnDestroy()
	{
		lock(syncLock)
		{
			thread.Abort();
		}
	}

	private void OnApplicationQuit()
	{
		Save();
	}

	private void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			Save();
		}
	}
	#endregion

	#region Shared preferences Proxy
	public static class Shared
	{
		/// <summary>
		/// Gets the boolean preferences.
		/// </summary>
		public static Proxy<bool> Bool
		{
			get
			{
				return new Proxy<bool>();
			}
		}

		/// <summary>
		/// Gets the integer preferences.
		/// </summary>
		public static Proxy<int> Int
		{
			get
			{
				return new Proxy<int>();
			}
		}

		/// <summary>
		/// Gets the float preferences.
		/// </summary>
		public static Proxy<float> Float
		{
			get
			{
				return new Proxy<float>();
			}
		}

		/// <summary>
		/// Gets the string preferences.
		/// </summary>
		public static Proxy<string> String
		{
			get
			{
				return new Proxy<string>();
			}
		}

		/// <summary>
		/// Gets the object preferences.
		/// </summary>
		public static Proxy<object> Object
		{
			get
			{
				return new Proxy<object>();
			}
		}

		/// <summary>
		/// Clears shared preferences and local file.
		/// </summary>
		public static void Clear()
		{
			lock(syncLock)
			{
				DalrilinPrefs.Instance.sharedData.Clear();
				File.Delete(sharedPath);
			}
		}
		
		public class Proxy<T>
		{
			/// <summary>
			/// Gets or sets the specified shared preference at 'key', returns 'dvalue' if not found.
			/// </summary>
			public T this[string key, T dvalue = default(T)]
			{
				get
				{
					if(DalrilinPrefs.Instance.sharedData.Contains(key))
					{
						return (T)DalrilinPrefs.Instance.sharedData[key];
					}
					
					return dvalue;
				}
				set
				{
					if(DalrilinPrefs.Instance.sharedData.Contains(key))
					{
						lock(DalrilinPrefs.syncLock)
						{
							DalrilinPrefs.Instance.sharedData[key] = value;
						}
					}
					else
					{
						lock(DalrilinPrefs.syncLock)
						{
							DalrilinPrefs.Instance.sharedData.Add(key, value);
						}
					}
					
					DalrilinPrefs.sharedDirty = true;
				}
			}
		}
	}
	#endregion

	#region Local preferences proxy
	public class Proxy<T>
	{
		/// <summary>
		/// Gets or sets the specified preference at 'key', returns 'dvalue' if not found.
		/// </summary>
		public T this[string key, T dvalue = default(T)]
		{
			get
			{
				if(DalrilinPrefs.Instance.data.Contains(key))
				{
					return (T)DalrilinPrefs.Instance.data[key];
				}
				
				return dvalue;
			}
			set
			{
				if(DalrilinPrefs.Instance.data.Contains(key))
				{
					lock(DalrilinPrefs.syncLock)
					{
						DalrilinPrefs.Instance.data[key] = value;
					}
				}
				else
				{
					lock(DalrilinPrefs.syncLock)
					{
						DalrilinPrefs.Instance.data.Add(key, value);
					}
				}
				
				DalrilinPrefs.dirty = true;
			}
		}
	}
	#endregion
}
