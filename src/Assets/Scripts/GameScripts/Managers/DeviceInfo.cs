using UnityEngine;

/// <summary>How capable the device is, for the graphics settings and the weapon model folder.</summary>
public class DeviceInfo
{
    public enum PerformanceLevel { Low, Medium, High, Ultra }

    public enum FormFactor { undefined, medium, large }

    public static readonly DeviceInfo instance = new DeviceInfo();

    public PerformanceLevel performanceLevel;

    public FormFactor formFactor;

    public bool isHighres;

    private DeviceInfo()
    {
        int memory = SystemInfo.systemMemorySize;
        performanceLevel = memory >= 6000 ? PerformanceLevel.Ultra : memory >= 4000 ? PerformanceLevel.High : memory >= 2000 ? PerformanceLevel.Medium : PerformanceLevel.Low;
        float inches = Screen.dpi > 0 ? Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi : 0f;
        formFactor = inches <= 0 ? FormFactor.undefined : inches >= 7f ? FormFactor.large : FormFactor.medium;
        isHighres = Mathf.Max(Screen.width, Screen.height) >= 1920;
    }
}
