/*
 * Identifies this device with the server as soon as the component wakes, retrying until it
 * succeeds. Awake starts one coroutine that posts an "identify" request; a reply without error
 * sets IsIdentified and stores the returned id and username in the shared prefs, while an error is
 * logged in debug builds and the request is repeated after timeRetry seconds.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Xml;

public class DalrilinNet : DalrilinSingleton<DalrilinNet>
{
	public string applicationId = null;
	public string secretKey = null;
	public string apiURL = "https://api.dorvolia.com/";
	/// <summary>
	/// Seconds to wait between failed identify attempts; with the default 10, a server that is down
	/// is retried every ten seconds for as long as the coroutine runs.
	/// </summary>
	public float timeRetry = 10.0f;

	/// <summary>
	/// Starts false and is only ever set to true, by the first successful reply.
	/// </summary>
	internal static bool IsIdentified { get; private set; }

	private void Awake()
	{
		StartCoroutine(RequestIdentifyCoroutine());
	}

	private IEnumerator RequestIdentifyCoroutine()
	{
		// The loop has no exit but the break after a successful reply, so failures are retried
		// forever.
		while(true)
		{
			DalrilinRequest req = new DalrilinRequest();

			// Device details are sent only while Dalrilin.ID is -1; otherwise the request is
			// posted with none of these fields.
			if(Dalrilin.ID == -1)
			{
				req["deviceModel"] = SystemInfo.deviceModel;
				req["deviceName"] = SystemInfo.deviceName;
				req["deviceType"] = SystemInfo.deviceType.ToString();
				req["deviceUniqueIdentifier"] = SystemInfo.deviceUniqueIdentifier;
				req["graphicsDeviceID"] = SystemInfo.graphicsDeviceID.ToString();
				req["graphicsDeviceName"] = SystemInfo.graphicsDeviceName;
				req["graphicsDeviceVendor"] = SystemInfo.graphicsDeviceVendor;
				req["graphicsDeviceVendorID"] = SystemInfo.graphicsDeviceVendorID.ToString();
				req["graphicsDeviceVersion"] = SystemInfo.graphicsDeviceVersion;
				req["graphicsMemorySize"] = SystemInfo.graphicsMemorySize.ToString();
				req["graphicsPixelFillrate"] = SystemInfo.graphicsPixelFillrate.ToString();
				req["graphicsShaderLevel"] = SystemInfo.graphicsShaderLevel.ToString();
				req["operatingSystem"] = SystemInfo.operatingSystem;
				req["processorCount"] = SystemInfo.processorCount.ToString();
				req["processorType"] = SystemInfo.processorType;
				req["supportedRenderTargetCount"] = SystemInfo.supportedRenderTargetCount.ToString();
				req["supports3DTexture"] = SystemInfo.supports3DTextures.ToString();
				req["supportsAccelerometer"] = SystemInfo.supportsAccelerometer.ToString();
				req["supportsComputeShaders"] = SystemInfo.supportsComputeShaders.ToString();
				req["supportsGyroscope"] = SystemInfo.supportsGyroscope.ToString();
				req["supportsImageEffects"] = SystemInfo.supportsImageEffects.ToString();
				req["supportsInstancing"] = SystemInfo.supportsInstancing.ToString();
				req["supportsLocationService"] = SystemInfo.supportsLocationService.ToString();
				req["supportsRenderTextures"] = SystemInfo.supportsRenderTextures.ToString();
				req["supportsShadows"] = SystemInfo.supportsShadows.ToString();
				req["supportsVertexPrograms"] = SystemInfo.supportsVertexPrograms.ToString();
				req["supportsVibration"] = SystemInfo.supportsVibration.ToString();
				req["systemMemorySize"] = SystemInfo.systemMemorySize.ToString();
			}

			yield return req.Post("identify", false);

			if(req.Error == null)
			{
				IsIdentified = true;
				// Written to the shared store, which is shared between applications of the same
				// publisher and saved to its own file.
				DalrilinPrefs.Shared.Int["Dalrilin:ID"] = int.Parse(req.Xml["id"].InnerText);
				DalrilinPrefs.Shared.String["Dalrilin:Name"] = req.Xml["username"].InnerText;
				
				if(Debug.isDebugBuild)
				{
					Debug.Log("DalrilinNet: Identified as " + Dalrilin.Name);
				}
				break;
			}
			else
			{
				if(Debug.isDebugBuild)
				{
					Debug.LogError("DalrilinNet: Failed to identify: " + req.Error);
				}
				yield return new WaitForSeconds(timeRetry);
			}
		}
	}
}
