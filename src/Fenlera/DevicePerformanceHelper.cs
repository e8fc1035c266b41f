/*
 * Classifies the device as high-performance when the GPU name reported by SystemInfo begins with
 * any prefix in a fixed list, comparing both in lower case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// --------------------------------------------------------------------------
// ** namespace
// --------------------------------------------------------------------------

namespace Fenlera
{
	public static class DevicePerformanceHelper
	{
		private static readonly List<string> HighPerformanceGpuList;

		static DevicePerformanceHelper()
		{
			HighPerformanceGpuList = new  List<string>();
			HighPerformanceGpuList.Add("Adreno 22");
			HighPerformanceGpuList.Add("Adreno 3");
			HighPerformanceGpuList.Add("Adreno 4");
			HighPerformanceGpuList.Add("Mali 3");
			HighPerformanceGpuList.Add("Mali 4");
			HighPerformanceGpuList.Add("Mali-T");
			HighPerformanceGpuList.Add("PowerVR SGX 554");
			HighPerformanceGpuList.Add("PowerVR SGX 544");
			HighPerformanceGpuList.Add("PowerVR SGX 545");
			HighPerformanceGpuList.Add("PowerVR G");
			HighPerformanceGpuList.Add("Adreno 5");
			HighPerformanceGpuList.Add("Tegra 3");
			HighPerformanceGpuList.Add("Tegra 4");
			HighPerformanceGpuList.Add("Tegra K1");
			HighPerformanceGpuList.Add("Tegra X");
		}

		public static bool IsHighPerformanceDevice()
		{
			bool isHighPerformanceDevice = false;

			string thisDeviceGPU = SystemInfo.graphicsDeviceName.ToLower();
			Debug.Log("GPU: " + thisDeviceGPU);
			// The loop keeps scanning after a match but the result is simply whether any prefix
			// matched, e.g. "Adreno 330" matches "Adreno 3" and "Mali-T760" matches "Mali-T",
			// while "Adreno 205" matches none.
			foreach (var gpu in HighPerformanceGpuList)
			{
				// The length guard matters because an empty prefix would match every GPU name.
				if ((gpu.Length > 0) && thisDeviceGPU.StartsWith(gpu.ToLower()))
				{
					isHighPerformanceDevice = true;
				}
			}

			return isHighPerformanceDevice;
		}
	}
}
