// Stands in for Unity's engine API: SystemInfo, read from this machine where it can be (no GPU: graphics
// members are the values of a missing device).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static readonly string deviceModel = Read("/sys/class/dmi/id/product_name", null, "PC");
		public static readonly string deviceName = Environment.MachineName;
		public static readonly DeviceType deviceType = DeviceType.Handheld;
		/// <summary>SHA-1 of /etc/machine-id (else of the host name): the same on every run on this machine.</summary>
		public static readonly string deviceUniqueIdentifier = Sha1(Read("/etc/machine-id", null, Environment.MachineName));
		public static readonly string operatingSystem = "Linux " + Read("/proc/sys/kernel/osrelease", null, Environment.OSVersion.Version.ToString())
			+ " " + Read("/etc/os-release", "PRETTY_NAME", "").Trim('"') + (Environment.Is64BitOperatingSystem ? " 64bit" : " 32bit");
		public static readonly int processorCount = Environment.ProcessorCount;
		public static readonly string processorType = Read("/proc/cpuinfo", "model name", "Unknown");
		/// <summary>In megabytes, from MemTotal in /proc/meminfo.</summary>
		public static readonly int systemMemorySize = (int)(long.Parse(Read("/proc/meminfo", "MemTotal", "0 kB").Split(' ')[0]) / 1024);

		public const int graphicsDeviceID = 0;
		public const string graphicsDeviceName = "Null Device";
		public const string graphicsDeviceVendor = "None";
		public const int graphicsDeviceVendorID = 0;
		public const string graphicsDeviceVersion = "NULL 1.0 [1.0]";
		public const int graphicsMemorySize = 0;
		public const int graphicsPixelFillrate = -1;
		public const int graphicsShaderLevel = 0;
		public const int supportedRenderTargetCount = 0;
		public const bool supports3DTextures = false;
		public const bool supportsAccelerometer = false;
		public const bool supportsComputeShaders = false;
		public const bool supportsGyroscope = false;
		public const bool supportsImageEffects = false;
		public const bool supportsInstancing = false;
		public const bool supportsLocationService = false;
		public const bool supportsRenderTextures = false;
		public const bool supportsShadows = false;
		public const bool supportsVertexPrograms = false;
		public const bool supportsVibration = false;

		/// <summary>The first line of a file (key null), or the value after ':' or '=' on the first line that
		/// starts with key; fallback when the file or line is missing.</summary>
		static string Read(string file, string key, string fallback)
		{
			try
			{
				foreach (string line in File.ReadAllLines(file))
				{
					if (key == null)
					{
						return line.Trim();
					}
					if (line.StartsWith(key))
					{
						return line.Substring(line.IndexOfAny(new char[] { ':', '=' }) + 1).Trim();
					}
				}
			}
			catch (Exception)
			{
			}
			return fallback;
		}

		static string Sha1(string text)
		{
			StringBuilder hex = new StringBuilder();
			foreach (byte b in SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(text)))
			{
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}
	}
}
