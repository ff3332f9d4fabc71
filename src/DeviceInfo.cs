/*
 * Takes a snapshot of the running device's hardware, graphics and OS properties from Unity's
 * SystemInfo and stores them in plain public fields. The public parameterless constructor leaves
 * every field at its default, so only GetFromCurrentDevice actually queries the device. That query
 * reads the properties one at a time, and after each read it calls Aslog.TimerInterval labelled
 * with the field's name. All of those calls sit between a start and a stop call on Aslog. The
 * sender turns the result into JSON.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// The Serializable attribute lets Unity serialize these public fields. Newtonsoft also serializes
/// them for the report, and there the enum fields come out as their names.
/// </summary>
[System.Serializable]
public class DeviceInfo
{
    /// <summary>
    /// The identity fields are copied as-is from SystemInfo, and the report also sends deviceModel
    /// and deviceName as a separate form field.
    /// </summary>
    public string deviceModel;

    public string deviceName;
    public DeviceType deviceType;
    public string deviceUniqueIdentifier;

    /// <summary>
    /// The graphics fields describe the active graphics device and API that SystemInfo reports for
    /// the current run.
    /// </summary>
    public int graphicsDeviceID;
    public string graphicsDeviceName;
    public GraphicsDeviceType graphicsDeviceType;
    public string graphicsDeviceVendor;
    public int graphicsDeviceVendorID;
    public string graphicsDeviceVersion;
    /// <summary>
    /// Unity reports this in megabytes.
    /// </summary>
    public int graphicsMemorySize;
    public bool graphicsMultiThreaded;
    /// <summary>
    /// Unity encodes the shader model times ten, so 50 means Shader Model 5.0.
    /// </summary>
    public int graphicsShaderLevel;
    public int maxTextureSize;
    public NPOTSupport npotSupport;
    public string operatingSystem;
    public int processorCount;
    public string processorType;
    public int supportedRenderTargetCount;
    public bool supports3DTextures;
    public bool supportsAccelerometer;
    public bool supportsComputeShaders;
    public bool supportsGyroscope;
    public bool supportsImageEffects;
    public bool supportsInstancing;
    public bool supportsLocationService;
    public bool supportsRenderTextures;
    public bool supportsRenderToCubemap;
    public bool supportsShadows;
    public bool supportsSparseTextures;
    /// <summary>
    /// Unlike its neighbours this is an int, matching SystemInfo.supportsStencil.
    /// </summary>
    public int supportsStencil;
    public bool supportsVibration;
    /// <summary>
    /// Unity reports this in megabytes.
    /// </summary>
    public int systemMemorySize;

    /// <summary>
    /// This constructor queries nothing, so an instance made this way, or by a deserializer that
    /// calls it, holds only default values.
    /// </summary>
    public DeviceInfo()
    {
    }

    /// <summary>
    /// The bool parameter exists only to give this querying constructor a different signature from
    /// the empty public one; its value is ignored.
    /// </summary>
    private DeviceInfo(bool unusedBool)
    {
        // The Aslog calls are paired, and StopIntervalTimer at the end must stay after the last
        // read so that every read falls inside the timed span.
        Aslog.StartIntervalTimer("Systeminfodump");

        deviceModel = SystemInfo.deviceModel;
        Aslog.TimerInterval("deviceModel");
        deviceName = SystemInfo.deviceName;
        Aslog.TimerInterval("deviceName");
        deviceType = SystemInfo.deviceType;
        Aslog.TimerInterval("deviceType");
        deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        Aslog.TimerInterval("deviceUniqueIdentifier");
        graphicsDeviceID = SystemInfo.graphicsDeviceID;
        Aslog.TimerInterval("graphicsDeviceID");
        graphicsDeviceName = SystemInfo.graphicsDeviceName;
        Aslog.TimerInterval("graphicsDeviceName");
        graphicsDeviceType = SystemInfo.graphicsDeviceType;
        Aslog.TimerInterval("graphicsDeviceType");
        graphicsDeviceVendor = SystemInfo.graphicsDeviceVendor;
        Aslog.TimerInterval("graphicsDeviceVendor");
        graphicsDeviceVendorID = SystemInfo.graphicsDeviceVendorID;
        Aslog.TimerInterval("graphicsDeviceVendorID");
        graphicsDeviceVersion = SystemInfo.graphicsDeviceVersion;
        Aslog.TimerInterval("graphicsDeviceVersion");
        graphicsMemorySize = SystemInfo.graphicsMemorySize;
        Aslog.TimerInterval("graphicsMemorySize");
        graphicsMultiThreaded = SystemInfo.graphicsMultiThreaded;
        Aslog.TimerInterval("graphicsMultiThreaded");
        graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
        Aslog.TimerInterval("graphicsShaderLevel");
        maxTextureSize = SystemInfo.maxTextureSize; 
        Aslog.TimerInterval("maxTextureSize");
        npotSupport = SystemInfo.npotSupport; 
        Aslog.TimerInterval("npotSupport");
        operatingSystem = SystemInfo.operatingSystem;
        Aslog.TimerInterval("operatingSystem");
        processorCount = SystemInfo.processorCount; 
        Aslog.TimerInterval("processorCount");
        processorType = SystemInfo.processorType;
        Aslog.TimerInterval("processorType");
        supportedRenderTargetCount = SystemInfo.supportedRenderTargetCount; 
        Aslog.TimerInterval("supportedRenderTargetCount");
        supports3DTextures = SystemInfo.supports3DTextures;
        Aslog.TimerInterval("supports3DTextures");
        supportsAccelerometer = SystemInfo.supportsAccelerometer;
        Aslog.TimerInterval("supportsAccelerometer");
        supportsComputeShaders = SystemInfo.supportsComputeShaders; 
        Aslog.TimerInterval("supportsComputeShaders");
        supportsGyroscope = SystemInfo.supportsGyroscope; 
        Aslog.TimerInterval("supportsGyroscope");
        supportsImageEffects = SystemInfo.supportsImageEffects; 
        Aslog.TimerInterval("supportsImageEffects");
        supportsInstancing = SystemInfo.supportsInstancing; 
        Aslog.TimerInterval("supportsInstancing");
        supportsLocationService = SystemInfo.supportsLocationService; 
        Aslog.TimerInterval("supportsLocationService");
        supportsRenderTextures = SystemInfo.supportsRenderTextures; 
        Aslog.TimerInterval("supportsRenderTextures");
        supportsRenderToCubemap = SystemInfo.supportsRenderToCubemap; 
        Aslog.TimerInterval("supportsRenderToCubemap");
        supportsShadows = SystemInfo.supportsShadows;  
        Aslog.TimerInterval("supportsShadows");
        supportsSparseTextures = SystemInfo.supportsSparseTextures; 
        Aslog.TimerInterval("supportsSparseTextures");
        supportsStencil = SystemInfo.supportsStencil; 
        Aslog.TimerInterval("supportsStencil");
        supportsVibration = SystemInfo.supportsVibration; 
        Aslog.TimerInterval("supportsVibration");
        systemMemorySize = SystemInfo.systemMemorySize; 
        Aslog.TimerInterval("systemMemorySize");

        Aslog.StopIntervalTimer();
    }

    /// <summary>
    /// This is the only path that fills the fields from the live device.
    /// </summary>
    public static DeviceInfo GetFromCurrentDevice()
    {
        return new DeviceInfo(true);
    }
}
