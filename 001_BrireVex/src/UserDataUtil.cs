/*
 * Keeps the per-user settings files in the user data folder, seeding them from the DefaultUserData
 * folder under Util.ApPath. CheckNCopyDefaultSettings either copies a full set of defaults on
 * first run, or replaces Settings.dat with the shipped one when their SettingVersion values
 * differ, keeping only AutoRun. Load and LoadOnlineUpdateSetting swap a zero-length file for its
 * default before deserializing through JSONHelper. SaveObject copies the current file to
 * BackupSettings.dat before overwriting it and copies that backup back over the file when certain
 * write errors occur.
 */
using CyvoVio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml;

namespace BrireVex
{
	internal class UserDataUtil
	{
		private const string SETTING_FILE_NAME = "Settings.dat";

		/// <summary>
		/// Returns true only when this call created the directory; false when it already existed or
		/// creation threw, since every exception is swallowed.
		/// </summary>
		public static bool CreatePathIfNotExist(string strPath)
		{
			try
			{
				bool flag = !Directory.Exists(strPath);
				bool result;
				if (flag)
				{
					Directory.CreateDirectory(strPath);
					result = true;
				}
				else
				{
					result = false;
				}
				return result;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Deleting Settings.dat sends CheckNCopyDefaultSettings down its first-run branch, which
		/// copies the defaults again but leaves every other file that still exists.
		/// </summary>
		public static void RecoverTheSettingFile()
		{
			File.Delete(PathManager.GetUserDataFolder() + "\\Settings.dat");
			UserDataUtil.CheckNCopyDefaultSettings();
		}

		public static void CheckNCopyDefaultSettings()
		{
			// Whether Settings.dat exists picks the path: if it is missing, every default is
			// seeded and the method returns; if it is present, only the version check runs.
			string s = PathManager.GetUserDataFolder() + "\\Settings.dat";
			bool flag = !File.Exists(s);
			if (flag)
			{
				UserDataUtil.CreatePathIfNotExist(PathManager.GetUserDataFolder());
				foreach (PathManager.PathType pathType in new List<PathManager.PathType>
				{
					PathManager.PathType.FILE_USER_SETTTING,
					PathManager.PathType.FILE_LEARN_STRING_CHT,
					PathManager.PathType.FILE_LEARN_STRING_CHS,
					PathManager.PathType.FILE_LEARN_STRING_JPN,
					PathManager.PathType.FILE_LEARN_STRING_KOR,
					PathManager.PathType.FILE_LEARN_STRING_INK_CHT,
					PathManager.PathType.FILE_LEARN_STRING_INK_CHS,
					PathManager.PathType.FILE_LEARN_STRING_INK_JPN,
					PathManager.PathType.FILE_LEARN_STRING_INK_KOR,
					PathManager.PathType.FILE_USER_PHRASE_CHS,
					PathManager.PathType.FILE_USER_PHRASE_CHT,
					PathManager.PathType.FILE_USER_PHRASE_JPN,
					PathManager.PathType.FILE_USER_PHRASE_KOR
				})
				{
					// Each file is copied only when missing, so existing learned strings and
					// phrases are kept; a missing default source is only logged, and any other
					// exception propagates.
					string fileName = PathManager.GetFileName(pathType);
					string fullPath = PathManager.GetFullPath(pathType);
					try
					{
						bool flag2 = !File.Exists(fullPath);
						if (flag2)
						{
							File.Copy(Util.ApPath + "\\DefaultUserData\\" + fileName, fullPath);
							// File.Copy keeps the source attributes, such as read-only; Normal
							// clears them so later saves can overwrite the copy.
							File.SetAttributes(fullPath, FileAttributes.Normal);
						}
					}
					catch (FileNotFoundException ex)
					{
						MyTracer.WriteLine(ex.Message, false);
					}
				}
				// This ini goes to FOLDER_ROOT rather than the user data folder; both exits
				// return, so a fresh seed never reaches the version check.
				string fileName2 = PathManager.GetFullPath(PathManager.PathType.FOLDER_ROOT) + "\\PPSTDINK.ini";
				try
				{
					bool flag3 = !File.Exists(fileName2);
					if (flag3)
					{
						File.Copy(Util.ApPath + "\\DefaultUserData\\PPSTDINK.INI", fileName2);
						File.SetAttributes(fileName2, FileAttributes.Normal);
					}
					return;
				}
				catch (FileNotFoundException ex2)
				{
					MyTracer.WriteLine(ex2.Message, false);
					return;
				}
			}
			// The old file is parsed before it is deleted below, because its AutoRun node, where
			// it has one, is written into the replacement afterwards.
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(s);
			XmlDocument xmlDocument2 = new XmlDocument();
			string fileName3 = PathManager.GetFileName(PathManager.PathType.FILE_USER_SETTTING);
			xmlDocument2.Load(Util.ApPath + "\\DefaultUserData\\" + fileName3);
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument2.NameTable);
			xmlNamespaceManager.AddNamespace("brirevex", "http://schemas.datacontract.org/2004/07/BrireVex");
			XmlNode xmlNode = xmlDocument2.SelectSingleNode("//brirevex:SettingVersion", xmlNamespaceManager);
			XmlNode xmlNode2 = xmlDocument.SelectSingleNode("//brirevex:SettingVersion", xmlNamespaceManager);
			XmlNode xmlNode3 = xmlDocument.SelectSingleNode("//brirevex:AutoRun", xmlNamespaceManager);
			// The file is replaced when either SettingVersion node is missing or their texts
			// differ, e.g. a shipped "3" against a user "2"; every user value except AutoRun is
			// then lost.
			bool flag4 = xmlNode2 == null || xmlNode == null || !xmlNode.InnerText.Equals(xmlNode2.InnerText);
			if (flag4)
			{
				MyTracer.WriteLine("Setting.dat version is Difference delete old setting and copy new setting", false);
				File.Delete(s);
				try
				{
					File.Copy(Util.ApPath + "\\DefaultUserData\\" + fileName3, PathManager.GetFullPath(PathManager.PathType.FILE_USER_SETTTING));
					File.SetAttributes(PathManager.GetFullPath(PathManager.PathType.FILE_USER_SETTTING), FileAttributes.Normal);
				}
				catch (FileNotFoundException ex3)
				{
					MyTracer.WriteLine(ex3.Message, false);
				}
				XmlDocument xmlDocument3 = new XmlDocument();
				xmlDocument3.Load(PathManager.GetFullPath(PathManager.PathType.FILE_USER_SETTTING));
				if (xmlNode3 != null)
				{
					// Copies the user's AutoRun value, when the old file had one, over the
					// default's value before saving.
					xmlDocument3.SelectSingleNode("//brirevex:AutoRun", xmlNamespaceManager).InnerText = xmlNode3.InnerText;
				}
				xmlDocument3.Save(PathManager.GetFullPath(PathManager.PathType.FILE_USER_SETTTING));
			}
		}

		/// <summary>
		/// Must be read before CheckNCopyDefaultSettings runs, because that call creates the
		/// settings file.
		/// </summary>
		public static bool IsFirstRun()
		{
			bool flag = !File.Exists(PathManager.GetUserSettingPath());
			return flag;
		}

		/// <summary>
		/// A missing file is not seeded here; LoadObject then returns null and the cast passes that
		/// null on.
		/// </summary>
		public static AllConfig Load()
		{
			string userSettingPath = PathManager.GetUserSettingPath();
			bool flag = File.Exists(userSettingPath);
			if (flag)
			{
				long num = 0L;
				using (FileStream fileStream = File.OpenRead(userSettingPath))
				{
					num = fileStream.Length;
				}
				// A zero-length file would fail deserialization, so it is swapped for the shipped
				// default first.
				bool flag2 = num == 0L;
				if (flag2)
				{
					File.Delete(userSettingPath);
					PathManager.PathType fILE_USER_SETTTING = PathManager.PathType.FILE_USER_SETTTING;
					string fileName = PathManager.GetFileName(fILE_USER_SETTTING);
					File.Copy(Util.ApPath + "\\DefaultUserData\\" + fileName, PathManager.GetFullPath(fILE_USER_SETTTING));
					File.SetAttributes(PathManager.GetFullPath(fILE_USER_SETTTING), FileAttributes.Normal);
				}
			}
			return (AllConfig)UserDataUtil.LoadObject<AllConfig>(userSettingPath);
		}

		/// <summary>
		/// Unlike Load, this also seeds UpdateSetting.dat when it is missing, so a file always
		/// exists before deserializing.
		/// </summary>
		public static OnlineUpdateData LoadOnlineUpdateSetting()
		{
			string userDataFolder = PathManager.GetUserDataFolder();
			string fileName = userDataFolder + "\\UpdateSetting.dat";
			string fileName2 = "UpdateSetting.dat";
			bool flag = !File.Exists(fileName);
			if (flag)
			{
				File.Copy(Util.ApPath + "\\DefaultUserData\\" + fileName2, fileName);
				File.SetAttributes(fileName, FileAttributes.Normal);
			}
			else
			{
				long num = 0L;
				using (FileStream fileStream = File.OpenRead(fileName))
				{
					num = fileStream.Length;
				}
				bool flag2 = num == 0L;
				if (flag2)
				{
					File.Delete(fileName);
					File.Copy(Util.ApPath + "\\DefaultUserData\\" + fileName2, fileName);
					File.SetAttributes(fileName, FileAttributes.Normal);
				}
			}
			return (OnlineUpdateData)UserDataUtil.LoadObject<OnlineUpdateData>(fileName);
		}

		public static void Save(AllConfig config)
		{
			UserDataUtil.SaveObject<AllConfig>(PathManager.GetUserSettingPath(), config, true);
		}

		public static void Save(OnlineUpdateData config)
		{
			MyTracer.WriteLine(PathManager.GetUserDataFolder() + "\\UpdateSetting.dat", false);
			UserDataUtil.SaveObject<OnlineUpdateData>(PathManager.GetUserDataFolder() + "\\UpdateSetting.dat", config, true);
		}

		/// <summary>
		/// Both settings files share one BackupSettings.dat, so each save overwrites the backup
		/// left by the other. If the backup copy throws an IOException, the save is abandoned with
		/// nothing written. A missing objPath raises FileNotFoundException, which is an
		/// IOException, so this applies to it too.
		/// </summary>
		public static void SaveObject<T>(string objPath, T obj, bool useBackup = true)
		{
			string text = PathManager.GetUserDataFolder() + "\\BackupSettings.dat";
			try
			{
				bool flag = useBackup;
				if (flag)
				{
					bool flag2 = File.Exists(text);
					if (flag2)
					{
						File.Copy(objPath, text, true);
					}
					else
					{
						File.Copy(objPath, text);
					}
				}
			}
			catch (IOException ex)
			{
				MyTracer.WriteLine("UserSettingUtil SaveObject, Backup Settings.dat failed, " + ex.Message, false);
				return;
			}
			string text2 = JSONHelper.SerializeToXML<T>(obj);
			// An empty serialization result leaves the existing file untouched.
			bool flag3 = text2.Length == 0;
			if (!flag3)
			{
				try
				{
					// The whole serialized content is written to the trace before the file is
					// written.
					MyTracer.WriteLine(text2, false);
					using (StreamWriter streamWriter = File.CreateText(objPath))
					{
						streamWriter.WriteLine(text2);
					}
				}
				catch (UnauthorizedAccessException ex2)
				{
					MyTracer.WriteLine("UserSettingUtil SaveObject, CreateText failed, " + ex2.Message, false);
					bool flag4 = useBackup;
					if (flag4)
					{
						// File.Replace puts the backup's content into objPath and removes the
						// backup file, so only one restore is possible per backup.
						File.Replace(text, objPath, null);
					}
				}
				catch (ObjectDisposedException ex3)
				{
					MyTracer.WriteLine("UserSettingUtil SaveObject, WriteLine failed, " + ex3.Message, false);
					bool flag5 = useBackup;
					if (flag5)
					{
						File.Replace(text, objPath, null);
					}
				}
				catch (IOException ex4)
				{
					MyTracer.WriteLine("UserSettingUtil SaveObject, WriteLine failed, " + ex4.Message, false);
					bool flag6 = useBackup;
					if (flag6)
					{
						// File.Replace needs an existing destination; if CreateText failed before
						// creating the file, the backup is copied instead.
						bool flag7 = File.Exists(objPath);
						if (flag7)
						{
							File.Replace(text, objPath, null);
						}
						else
						{
							File.Copy(text, objPath);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only a missing file yields null; read or deserialization errors propagate, and the
		/// object return type makes every caller cast.
		/// </summary>
		public static object LoadObject<T>(string objPath)
		{
			try
			{
				string text;
				using (StreamReader streamReader = File.OpenText(objPath))
				{
					text = streamReader.ReadToEnd();
				}
				T result = JSONHelper.DeserializeFromXML<T>(text);
				return result;
			}
			catch (FileNotFoundException)
			{
			}
			return null;
		}

		/// <summary>
		/// Recursively copies the tree and skips files that already exist at the destination. Each
		/// file's copy error is only logged. A missing source directory ends that level with a log
		/// entry.
		/// </summary>
		public static void CopyFolder(string sourceFolder, string destFolder)
		{
			try
			{
				foreach (string path in Directory.GetFiles(sourceFolder))
				{
					string fileName = Path.GetFileName(path);
					string destFileName = Path.Combine(destFolder, fileName);
					bool flag = !File.Exists(destFileName);
					if (flag)
					{
						try
						{
							File.Copy(path, destFileName);
						}
						catch (Exception ex)
						{
							MyTracer.WriteLine(ex.Message, false);
						}
					}
				}
				foreach (string text in Directory.GetDirectories(sourceFolder))
				{
					string fileName2 = Path.GetFileName(text);
					string sourceFolder2 = text;
					string destFolder2 = Path.Combine(destFolder, fileName2);
					Directory.CreateDirectory(destFolder2);
					UserDataUtil.CopyFolder(sourceFolder2, destFolder2);
				}
			}
			catch (DirectoryNotFoundException ex2)
			{
				MyTracer.WriteLine(ex2.Message, false);
			}
		}
	}
}
