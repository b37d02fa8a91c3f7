using UnityEngine;
using System;
using System.IO;
using Random = UnityEngine.Random;

public class Util : MonoBehaviour
{
	public static void Exit()
	{
		Application.Quit();
	}

	// 윈도우 형식 전용
	public static void SetResolution(int _w, int _h)
	{
		Screen.SetResolution(_w, _h, true);
	}

	public static void MakeDir(string _path)
	{
		DirectoryInfo di = new DirectoryInfo(_path);
		if (!di.Exists)
		{
			di.Create();
		}

		di = null;
	}

	public static void DeleteDir(string _path)
	{
		DirectoryInfo di = new DirectoryInfo(_path);
		if (di.Exists)
		{
			FileInfo[] currFiles = di.GetFiles("*.*", SearchOption.AllDirectories);
			foreach (FileInfo file in currFiles)
			{
				file.Attributes = FileAttributes.Normal;
			}
			
			Directory.Delete(_path, true);
		}
	}

	public static bool IsExistFile(string _path)
	{
		return File.Exists(_path);
	}

	public static void DeleteFile(string _path)
	{
		if (IsExistFile(_path))
		{
			FileInfo file = new FileInfo(_path);
			file.Attributes = FileAttributes.Normal;
			file.Delete();
		}
	}

	public static void DeleteFileInDir(string _path)
	{
		DirectoryInfo di = new DirectoryInfo(_path);
		if (di.Exists)
		{
			FileInfo[] currFiles = di.GetFiles("*.*", SearchOption.AllDirectories);
			foreach (FileInfo file in currFiles)
			{
				file.Attributes = FileAttributes.Normal;
				file.Delete();
			}
		}
	}

	public static void Log(object _msg)
	{
#if UNITY_EDITOR
		Debug.Log(_msg);
#endif
	}
	
	public static void SaveCurrTime(string _name)
	{
		PlayerPrefs.SetString(_name, string.Empty + DateTime.Now.Ticks);
	}
	
	public static bool CheckDailyView(string _name, int _hour)
	{
		DateTime now = DateTime.Now;
		
		if(now.Hour >= _hour)
		{
			long nowVal = now.Ticks;
			string lastVal_str = PlayerPrefs.GetString(_name, "0");
			long lastVal = 0;
			long.TryParse(lastVal_str, out lastVal);
			
			if(lastVal >= 0 && lastVal <= nowVal)
			{
				DateTime lastClick = new DateTime(lastVal);
				
				if(lastClick.Year <= now.Year)
				{
					if(lastClick.Year == now.Year && lastClick.Month == now.Month)
					{
						if(lastClick.Day < now.Day)
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
}
